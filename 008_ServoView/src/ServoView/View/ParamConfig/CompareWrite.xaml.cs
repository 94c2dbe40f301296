/*
 * A dialog window that lists entries with name, original data and value-to-write columns, backed
 * by a CompareWriteViewModel it creates itself. The window closes when the view model raises
 * CloseEvent or when the button handler runs. A check box passes its state to CheckAll, and the
 * column and button captions are filled from localized resources at startup and again after every
 * language change.
 */
using Servo.BaseTool;
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// CompareWrite.xaml 的交互逻辑
    /// </summary>
    public partial class CompareWrite : Window
    {
        private CompareWriteViewModel _viewModel;

        public CompareWrite()
        {
            InitializeComponent();

            _viewModel = new CompareWriteViewModel();
            this.DataContext = _viewModel;

            // Lets the view model close the dialog without holding a reference to the window.
            _viewModel.CloseEvent += (s, e) => this.Close();

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.col1.Header = Servo.Resources.Properties.Resources.Name;
            this.col2.Header = LanguageManager.Instance.GetResoucesString("原数据");
            this.col3.Header = LanguageManager.Instance.GetResoucesString("写入值");
            this.btn1.Content = Servo.Resources.Properties.Resources.TxtOK;
            this.btn2.Content = Servo.Resources.Properties.Resources.TxtCancl; 
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            // A three-state check box reports null when indeterminate, and the handler ignores
            // that case instead of guessing a value for CheckAll.
            if(checkBox == null || checkBox.IsChecked == null)
            {
                return;
            }

            _viewModel.CheckAll(checkBox.IsChecked.Value);
        }
    }
}
