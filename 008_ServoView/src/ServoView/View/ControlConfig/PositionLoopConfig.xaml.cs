/*
 * Code-behind for the position loop configuration panel. It fills its labels and buttons from
 * language resources when built and again on every language change. Its BaseUserCtrl lifecycle
 * hooks only forward to the shared PositionLoopViewModel singleton, so reading, initialising and
 * releasing the loop's data all happen in the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Servo.BaseTool;
using Servo.ViewModel.ControlConfig;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// PositionLoopConfig.xaml 的交互逻辑
    /// </summary>
    public partial class PositionLoopConfig : BaseUserCtrl
    {
        private DrawingVisual _drawingVisual = new DrawingVisual();
        public PositionLoopConfig()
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
        /// Looks up each caption by its resource key in the current language, so calling this again
        /// after a switch overwrites every caption already shown.
        /// </summary>
        private void InitText()
        {
            lblStart.Text = LanguageManager.Instance.GetResoucesString("脉冲位置指令");
            b6.Text = LanguageManager.Instance.GetResoucesString("位置反馈");
            btn1.Content = LanguageManager.Instance.GetResoucesString("写入参数");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("滑动平均滤波");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("一阶低通滤波");
            txt1.Text = LanguageManager.Instance.GetResoucesString("模型跟踪控制速度指令前馈");
            txt2.Text = LanguageManager.Instance.GetResoucesString("模型跟踪控制位置指令增益");
            lbl3.Content = LanguageManager.Instance.GetResoucesString("位置控制器增益");
            lbl4.Content = LanguageManager.Instance.GetResoucesString("速度控制器");
        }

        public override void InitEvents()
        {
            PositionLoopViewModel.Instance.Init();
        }

        public override void DisposeEvents()
        {
            PositionLoopViewModel.Instance.DisposeData();
        }

        /// <summary>
        /// Releasing data reuses DisposeEvents, so both hooks end in the same DisposeData call on
        /// the view model.
        /// </summary>
        public override void DisposeDatas()
        {
            DisposeEvents();
        }

        public override void initDatas()
        {
            PositionLoopViewModel.Instance.ReadData();
        }
    }
}
