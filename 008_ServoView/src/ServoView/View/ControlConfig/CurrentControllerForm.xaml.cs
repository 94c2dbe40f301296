/*
 * A window showing current-controller settings, with captions localized through LanguageManager
 * and data from the shared CurrentControllerFormViewModel instance. Construction fills the
 * captions and subscribes to language changes, so the captions are refilled whenever the language
 * switches. The view model is attached and initialized on Loaded and disposed on Unloaded, so its
 * active period follows the window's presence in the visual tree.
 */
using Servo.BaseTool;
using ServoView.ViewModel.ControlConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// CurrentControllerForm.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentControllerForm : Window
    {
        public CurrentControllerForm()
        {
            InitializeComponent();
            Loaded += CurrentControllerForm_Loaded;
            Unloaded += CurrentControllerForm_Unloaded;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void CurrentControllerForm_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is a singleton, so every open instance of this window binds to the
            // same data.
            DataContext = CurrentControllerFormViewModel.Instance;
            CurrentControllerFormViewModel.Instance.Init();
        }

        private void CurrentControllerForm_Unloaded(object sender, RoutedEventArgs e)
        {
            CurrentControllerFormViewModel.Instance.Dispose();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //关闭窗口
            this.Close();
        }

        private void InitText()
        {
            Title = LanguageManager.Instance.GetResoucesString("电流控制器");
            btnHide.Content = LanguageManager.Instance.GetResoucesString("隐藏");

            var str1 = LanguageManager.Instance.GetResoucesString("电流环增益");
            var str2 = LanguageManager.Instance.GetResoucesString("电流环积分时间常数");
            // Both controller sets use the same two translated captions and are told apart only by
            // a suffix: the gain caption plus "1" labels the first set's gain, and the same
            // caption plus "2" labels the second.
            lbl1.Content = str1 + "1";
            lbl2.Content = str2 + "1";
            lbl3.Content = str1 + "2";
            lbl4.Content = str2 + "2";
        }
    }
}
