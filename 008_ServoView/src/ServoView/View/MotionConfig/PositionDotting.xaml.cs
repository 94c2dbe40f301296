/*
 * Code-behind for a position jog view that labels its controls in the current language and hands
 * data setup and teardown to the shared PositionDottingViewModel instance.
 */
using System.Windows;
using System.Windows.Controls;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using ServoView.ViewModel.MotionConfig;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// PositionDotting.xaml 的交互逻辑
    /// </summary>
    public partial class PositionDotting : BaseUserCtrl
    {
        public PositionDotting()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Most labels are looked up by string key through LanguageManager, while the stop button
        /// uses the strongly typed resources. Both are read again on every LanguageChanged.
        /// </summary>
        private void InitText()
        {
            lbl1.Content = LanguageManager.Instance.GetResoucesString("电机转速");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("加减速时间常数");
            lbl3.Content = LanguageManager.Instance.GetResoucesString("位置移动量");
            lbl4.Content = LanguageManager.Instance.GetResoucesString("重复模式");
            lbl5.Content = LanguageManager.Instance.GetResoucesString("调整时间");
            chk1.Content = LanguageManager.Instance.GetResoucesString("开启重复运行");
            tb1.Content = LanguageManager.Instance.GetResoucesString("正转CW(F)");
            tb2.Content= LanguageManager.Instance.GetResoucesString("反转CCW(R)");
            btn1.Content = Servo.Resources.Properties.Resources.Stop;
        }

        /// <summary>
        /// Calls the singleton view model directly instead of going through the DataContext, so it
        /// runs whatever the control is bound to.
        /// </summary>
        public override void initDatas()
        {
            ViewModel.MotionConfig.PositionDottingViewModel.Instance.InitData();
        }

        /// <summary>
        /// Disposes the same singleton instance that initDatas prepared.
        /// </summary>
        public override void DisposeDatas()
        {
            ViewModel.MotionConfig.PositionDottingViewModel.Instance.Dispose();
        }

    }
}
