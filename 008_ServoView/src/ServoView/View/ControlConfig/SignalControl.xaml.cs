/*
 * User control with a single write button whose caption is read from the language resources when
 * built and read again whenever the language changes.
 */
using Servo.BaseTool;

using System;
using System.Windows.Controls;

namespace ServoView.View.ControlConfig
{
    public partial class SignalControl : UserControl
    {
        public SignalControl()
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
            btn1.Content = LanguageManager.Instance.GetResoucesString("写入");
        }
    }
}
