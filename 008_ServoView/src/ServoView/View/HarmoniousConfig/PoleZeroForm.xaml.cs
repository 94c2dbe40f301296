/*
 * Code-behind for the pole and zero search window, which uses the singleton PoleZeroViewModel as
 * its DataContext. The constructor gives the view model this window's chart and binds to it. It
 * leaves form setup to the Loaded event and fills labels and buttons with localized text once, at
 * construction.
 */
using Servo.BaseTool;
using ServoView.View.Controls;
using ServoView.ViewModel.HarmoniousConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// 极点、零点搜索
    /// </summary>
    public partial class PoleZeroForm : Window
    {
        public PoleZeroForm()
        {
            InitializeComponent();
            // The view model is one shared instance, so each new window replaces the chart it
            // holds with its own.
            PoleZeroViewModel.Instance.LogChart = chart;
            this.DataContext = PoleZeroViewModel.Instance;
            this.Loaded += PoleZeroForm_Loaded;
            InitText();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PoleZeroForm_Loaded(object sender, EventArgs e)
        {
            // InitForm runs on every Loaded raise rather than in the constructor, after the
            // window's content is in place.
            PoleZeroViewModel.Instance.InitForm();
        }

        /// <summary>
        /// 初始化语言
        /// </summary>
        private void InitText()
        {
            this.Title = LanguageManager.Instance.GetResoucesString("滤波器配置");
            var str1 = LanguageManager.Instance.GetResoucesString("极点");
            var str2 = LanguageManager.Instance.GetResoucesString("零点");
            // Each label is built from a localized word plus an index, giving pole 1, zero 1, pole
            // 2 and zero 2 across lbl1 to lbl4.
            lbl1.Content = str1 + "1";
            lbl2.Content = str2 + "1";
            lbl3.Content = str1 + "2";
            lbl4.Content = str2 + "2";
            lbl5.Content = LanguageManager.Instance.GetResoucesString("滤波器");
            lbl6.Content = LanguageManager.Instance.GetResoucesString("转矩指令滤波器时间常数") + ":";
            lbl7.Content = LanguageManager.Instance.GetResoucesString("速度检测滤波") + ":";
            lbl8.Content = LanguageManager.Instance.GetResoucesString("带宽:");
            lbl9.Content = LanguageManager.Instance.GetResoucesString("相位滞后:");
            // Button captions come from static resource properties rather than key lookups; four
            // buttons share the Write caption.
            btn1.Content = Servo.Resources.Properties.Resources.Write;
            btn2.Content = Servo.Resources.Properties.Resources.Write;
            btn3.Content = Servo.Resources.Properties.Resources.Write;
            btn4.Content = Servo.Resources.Properties.Resources.Reset;
            tb1.Content = Servo.Resources.Properties.Resources.EnableConfig;
            btn5.Content = Servo.Resources.Properties.Resources.Write;
        }
    }
}
