/*
 * Code-behind for a speed jog view bound to the shared SpeedDottingViewModel instance, relaying
 * lifecycle calls and direction-button presses to it. Loaded and Unloaded drive the view model's
 * InitParams and DisposeParams. The base control's InitEvents and DisposeEvents overrides drive
 * InitData and Dispose, and DisposeDatas reuses DisposeEvents.
 */
using System.Windows;
using System.Windows.Input;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using ServoView.ViewModel.MotionConfig;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// SpeedDotting.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedDotting : BaseUserCtrl
    {
        /// <summary>
        /// Every SpeedDotting instance shares this one view model, and the constructor also makes
        /// it the DataContext.
        /// </summary>
        private SpeedDottingViewModel _viewModel=SpeedDottingViewModel.Instance;
        public SpeedDotting()
        {
            InitializeComponent();
            DataContext = _viewModel;
            // Params follow the control entering and leaving the visual tree, so they can be set
            // up and released more than once during the control's life.
            Loaded += SpeedDotting_Loaded;
            Unloaded += SpeedDotting_Unloaded;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            row2.Header = Servo.Resources.Properties.Resources.Name;
            row3.Header = Servo.Resources.Properties.Resources.SettedValue;
            row4.Header = Servo.Resources.Properties.Resources.Unit;
            rb1.Content=Servo.Resources.Properties.Resources.JOG;
            rb2.Content = Servo.Resources.Properties.Resources.TrialOperation;
            tb1.Content = Servo.Resources.Properties.Resources.OpenStart;
        }

        private void SpeedDotting_Unloaded(object sender, RoutedEventArgs e)
        {
            _viewModel.DisposeParams();
        }

        private void SpeedDotting_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.InitParams();
        }

        public override void InitEvents()
        {
            _viewModel.InitData();
        }
      

        public override void DisposeEvents()
        {
            _viewModel.Dispose();
        }
      

        public override void DisposeDatas()
        {
            this.DisposeEvents();
        }

        /// <summary>
        /// Validation is left entirely to the view model.
        /// </summary>
        public override bool CheckData()
        {
            return _viewModel.CheckData();
        }

        /// <summary>
        /// For each direction, the press is forwarded from MouseDown and the release from
        /// PreviewMouseUp, so the view model receives both ends of a press.
        /// </summary>
        private void ClockWise_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.ClockWise_MouseDown();
        }

        private void AntiClockWise_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.AntiClockWise_MouseDown();
        }

        private void ClockWise_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _viewModel.ClockWise_PreviewMouseUp();
        }

        private void AntiClockWise_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _viewModel.AntiClockWise_PreviewMouseUp();
        }
    }
}
