/*
 * Code-behind for a view bound to a DottingViewModel. It forwards the BaseUserCtrl lifecycle
 * hooks, load and unload, and the mouse press and release on the two rotation controls to that
 * view model. It also fills the label texts and refills them when the language changes. Every call
 * casts DataContext with `as` and a null-conditional, so a view without a DottingViewModel skips
 * the forwarded calls and CheckData returns true.
 */
using ServoView.ViewModel.MotionConfig;
using Servo.BaseTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// Dotting.xaml 的交互逻辑
    /// </summary>
    public partial class Dotting : BaseUserCtrl
    {
        public Dotting()
        {
            InitializeComponent();

            // The texts are filled once here so the labels show text before any language change;
            // the subscription below refills them afterwards.
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;

            // InitParams runs on each Loaded and DisposeParams on each Unloaded, so the parameters
            // are set up again every time the control is shown again.
            Loaded += SpeedDotting_Loaded;
            Unloaded += SpeedDotting_Unloaded;
        }

        private void SpeedDotting_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as DottingViewModel)?.DisposeParams();
        }

        private void SpeedDotting_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as DottingViewModel)?.InitParams();
            // `== true` treats a missing project, missing device info or a null flag as false, so
            // every case except a linear motor shows "rpm".
            lbl11.Content = ProjectManager.Instance.CurrentProject?.DeviceInfo?.IsLinerMotor == true ? "mm/s" : "rpm";
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("电机转速");
            this.lbl2.Content = LanguageManager.Instance.GetResoucesString("加减速时间常数");
            this.lbl3.Content = LanguageManager.Instance.GetResoucesString("位置移动量");
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("重复模式");
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("调整时间");
            this.chk1.Content = LanguageManager.Instance.GetResoucesString("开启重复运行");
            this.tb1.ToolTip = LanguageManager.Instance.GetResoucesString("正转CW(F)");
            this.tb2.ToolTip = LanguageManager.Instance.GetResoucesString("反转CCW(R)");
            this.ClockWise.ToolTip = LanguageManager.Instance.GetResoucesString("正转");
            this.AntiClockWise.ToolTip = LanguageManager.Instance.GetResoucesString("反转");


            // These six texts come from the static resource class properties, not from the key
            // lookup used for the labels above.
            this.btn1.Content = Servo.Resources.Properties.Resources.EnableConfig;
            this.rb1.Content = Servo.Resources.Properties.Resources.JOG;
            this.rb2.Content = Servo.Resources.Properties.Resources.TrialOperation;
            this.tb11.Content = Servo.Resources.Properties.Resources.OpenStart;
            this.gop1.Header = Servo.Resources.Properties.Resources.PositionDotting;
            this.gop2.Header = Servo.Resources.Properties.Resources.SpeedDotting;
        }

        public override void initDatas()
        {
            (DataContext as DottingViewModel)?.InitData();
        }

        public override void InitEvents()
        {
            (DataContext as DottingViewModel)?.InitEvents();
        }

        public override void DisposeEvents()
        {
            (DataContext as DottingViewModel)?.DisposeEvents();
        }

        public override void DisposeDatas()
        {
            // Dispose runs before DisposeEvents, and both are skipped when DataContext is not a
            // DottingViewModel.
            var model = (DataContext as DottingViewModel);
            model?.Dispose();
            model?.DisposeEvents();
        }

        public override bool CheckData()
        {
            // When there is no view model the check passes, so an unbound view never blocks the
            // caller.
            return (DataContext as DottingViewModel)?.CheckData() ?? true;
        }

        /// <summary>
        /// A press reaches the view model through MouseDown, and a release through PreviewMouseUp.
        /// PreviewMouseUp tunnels before the bubbling MouseUp, so a child that handles MouseUp
        /// cannot hide the release.
        /// </summary>
        private void ClockWise_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as DottingViewModel)?.ClockWise_MouseDown();
        }

        private void AntiClockWise_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as DottingViewModel)?.AntiClockWise_MouseDown();
        }

        private void ClockWise_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as DottingViewModel)?.ClockWise_PreviewMouseUp();
        }

        private void AntiClockWise_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as DottingViewModel)?.AntiClockWise_PreviewMouseUp();
        }
    }
}
