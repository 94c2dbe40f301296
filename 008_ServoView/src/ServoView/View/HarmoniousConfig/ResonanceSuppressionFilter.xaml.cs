/*
 * Code-behind for the resonance suppression filter page, a plain UserControl. It sets its column
 * labels and button captions from localized resources at construction, and again whenever the
 * language changes.
 */
using CustomView;
using Servo.BaseTool;
using Servo.Resources.Properties;
using ServoView.ViewModel.HarmoniousConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// 共振抑制滤波器页面
    /// </summary>
    public partial class ResonanceSuppressionFilter : UserControl
    {
        public ResonanceSuppressionFilter()
        {
            InitializeComponent();
            InitText();
            // The subscription is made once per instance; each raise re-runs InitText, so both the
            // static resource properties and the key lookups are read again.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        /// <summary>
        /// 语言切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// 初始化语言
        /// </summary>
        private void InitText()
        {
            lbl1.Content = Servo.Resources.Properties.Resources.Name;
            lbl2.Content = Servo.Resources.Properties.Resources.Numic;
            lbl3.Content = Servo.Resources.Properties.Resources.Unit;
            // These three keys already end in a colon, so no suffix is appended after the lookup.
            lbl4.Content = LanguageManager.Instance.GetResoucesString("频率:");
            lbl5.Content = LanguageManager.Instance.GetResoucesString("带宽:");
            lbl6.Content = LanguageManager.Instance.GetResoucesString("深度:");
            btn1.Content = Servo.Resources.Properties.Resources.Write;
            btn2.Content = Servo.Resources.Properties.Resources.Reset;
        }
    }
}
