/*
 * A current-loop configuration panel that localizes its captions and hands its data lifecycle to
 * the CurrentLoopViewModel singleton through the BaseUserCtrl overrides. InitEvents starts the
 * view model. DisposeEvents and DisposeDatas both end in DisposeData, so either teardown path
 * releases the same state.
 */
using Servo.ViewModel.ControlConfig;
using ServoView.ViewModel.ControlConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// 电流环参数配置
    /// </summary>
    public partial class CurrentLoopConfig : BaseUserCtrl
    {
        public CurrentLoopConfig()
        {
            InitializeComponent();
            InitText();
            // Rerunning InitText on each language change keeps the captions current without
            // rebuilding the control.
            Servo.BaseTool.LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }



        public override void InitEvents()
        {
            CurrentLoopViewModel.Instance.Init();
        }
        public override void DisposeEvents()
        {
            CurrentLoopViewModel.Instance.DisposeData();
        }
        public override void DisposeDatas()
        {
            DisposeEvents();
        }
        /// <summary>
        /// Each source-language caption is looked up through GetResoucesString, and the result
        /// replaces the text of a named button or text block from the XAML.
        /// </summary>
        private void InitText()
        {
            btn1.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电流指令信号生成器");

            lblStart.Text = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电流指令");
            b4.Text = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电流环输出");
            b5.Text = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电流反馈");
            tb1.Text = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("转矩指令滤波器时间常数");

            b2.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("共振抑制滤波器");
            b3.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电流PI控制器");
            btn2.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("写入参数");
        }
    }
}
