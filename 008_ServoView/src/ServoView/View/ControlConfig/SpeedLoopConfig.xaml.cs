/*
 * Code-behind for the speed loop configuration panel, built the same way as the position loop
 * panel. Captions are read from language resources when the panel is built and after each language
 * change. The BaseUserCtrl hooks forward to the SpeedLoopViewModel singleton. Unlike the position
 * loop panel, it does not override initDatas.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Servo.BaseTool;
using Servo.ViewModel.ControlConfig;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// SpeedLoopConfig.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedLoopConfig : BaseUserCtrl
    {
        public SpeedLoopConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Each assignment replaces the text already shown, so repeated calls after language
        /// switches leave no stale captions.
        /// </summary>
        private void InitText()
        {
            lblStart.Text = LanguageManager.Instance.GetResoucesString("速度指令");
            b5.Text = LanguageManager.Instance.GetResoucesString("速度反馈");
            btn1.Content = LanguageManager.Instance.GetResoucesString("写入参数");
            btn2.Content = LanguageManager.Instance.GetResoucesString("速度指令信号生成器");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("一阶低通滤波");
            tb1.Text = LanguageManager.Instance.GetResoucesString("速度环积分增益Ki");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("速度环比例增益Kp");
            tb2.Text = LanguageManager.Instance.GetResoucesString("速度检测滤波");
        }

        public override void InitEvents()
        {
            SpeedLoopViewModel.Instance.Init();
        }

        public override void DisposeEvents()
        {
            SpeedLoopViewModel.Instance.DisposeData();
        }

        /// <summary>
        /// Forwards to DisposeEvents, so releasing data and releasing events both reach the same
        /// DisposeData call.
        /// </summary>
        public override void DisposeDatas()
        {
            DisposeEvents();
        }
    }
}
