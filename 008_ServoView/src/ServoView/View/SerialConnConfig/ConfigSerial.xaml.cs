/*
 * Code-behind for a dialog whose OK and cancel buttons get localized captions. OK forwards to the
 * ConfigSerialViewModel found as the data context of the _configSerial element and then closes.
 * The window closes even when that context is null or of another type, and nothing is applied in
 * that case.
 */
using CustomView;
using MaterialDesignThemes.Wpf;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.ViewModel;
using System.Windows.Controls;
using MessageBox = CustomView.MessageBox;
using ServoView.ViewModel.SerialConnConfig;

namespace ServoView.View.SerialConnConfig
{
    /// <summary>
    /// ConfigSerial.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigSerial
    {
        public ConfigSerial()
        {
            InitializeComponent();
            // The captions are set once in the constructor and are not refreshed when the language
            // changes.
            Btn1.Content = Servo.Resources.Properties.Resources.TxtOK;
            Btn2.Content = Servo.Resources.Properties.Resources.TxtCancl;
        }

        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_configSerial.DataContext is ConfigSerialViewModel viewModel)
            {
                viewModel.OK();
            }

            Close();
        }
    }
}
