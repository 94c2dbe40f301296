/*
 * A plain user control that only localises its two button captions, once in the constructor and
 * again each time LanguageManager raises LanguageChanged; it holds no view model of its own.
 */
using Servo.BaseTool;
using Servo.Resources.Properties;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// IdentifyPage1.xaml 的交互逻辑
    /// </summary>
    public partial class IdentifyPage1 : UserControl
    {
        public IdentifyPage1()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            // Resource properties look the string up on every access, so reading them again after
            // a language change picks up the new text.
            btn1.Content = Servo.Resources.Properties.Resources.MotorCheck;
            btn2.Content = Servo.Resources.Properties.Resources.Stop;
        }
    }
}
