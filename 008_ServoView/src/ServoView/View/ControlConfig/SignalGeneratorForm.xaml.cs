/*
 * Command generator window that serves either the speed loop or the current loop. The isSpeed flag
 * sets the view model's mode and picks the title key. Captions of its three tabs come from
 * language resources and are refreshed on every language change.
 */
using Servo.BaseTool;
using ServoView.ViewModel.ControlConfig;

using System;
using System.Windows;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// SignalGeneratorForm.xaml 的交互逻辑
    /// </summary>
    public partial class SignalGeneratorForm : Window
    {
        public SignalGeneratorForm(bool isSpeed)
        {
            InitializeComponent();
            DataContext = new SignGeneratorViewModel(isSpeed);
            Title = LanguageManager.Instance.GetResoucesString(isSpeed ? "速度指令生成器" : "电流指令生成器");
            this.Closed += SignalGeneratorForm_Closed;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            Title = LanguageManager.Instance.GetResoucesString("指令生成器");
            tb1.Header = LanguageManager.Instance.GetResoucesString("阶跃");
            tb2.Header = LanguageManager.Instance.GetResoucesString("正弦");
            tb3.Header = LanguageManager.Instance.GetResoucesString("扫频");
        }

        /// <summary>
        /// Calls CloseAll on the view model when the window closes; the as-cast with ?. skips the
        /// call when DataContext no longer holds a SignGeneratorViewModel.
        /// </summary>
        private void SignalGeneratorForm_Closed(object? sender, EventArgs e)
        {
            (DataContext as SignGeneratorViewModel)?.CloseAll();
        }
    }
}
