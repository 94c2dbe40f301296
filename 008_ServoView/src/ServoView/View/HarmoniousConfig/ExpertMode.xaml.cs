/*
 * An expert-mode page that gives three singleton view models to its child areas: the speed dotting
 * panel, the parameter grid and the cosc oscilloscope control. It also resizes cosc and the grid
 * when the center dock changes size. Loaded and Unloaded only start and stop the events of the
 * expert-mode view model. The fuller InitEvents and DisposeEvents pair also covers the dotting
 * view model and the oscilloscope. DisposeDatas releases cosc data first and then runs
 * DisposeEvents.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Resources.Properties;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;


namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// ExpertMode.xaml 的交互逻辑
    /// </summary>
    public partial class ExpertMode : BaseUserCtrl
    {
        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExpertMode()
        {
            InitializeComponent();
            this.speedDot.DataContext = ViewModel.MotionConfig.SpeedDottingViewModel.Instance;
            this.paramGrid.DataContext = ViewModel.HarmoniousConfig.ExpertModeViewModel.Instance;
            this.cosc.DataContext = ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            Loaded += ExpertMode_Loaded;
            Unloaded += ExpertMode_Unloaded;
        }
        #endregion

        /// <summary>
        /// Unloaded touches only the expert-mode view model. The dotting and oscilloscope view
        /// models are released only when DisposeEvents or DisposeDatas is called.
        /// </summary>
        private void ExpertMode_Unloaded(object sender, RoutedEventArgs e) => ViewModel.HarmoniousConfig.ExpertModeViewModel.Instance.DisposeEvents();

        private void ExpertMode_Loaded(object sender, RoutedEventArgs e) => ViewModel.HarmoniousConfig.ExpertModeViewModel.Instance.InitEvents();

        #region 注销资源
        /// <summary>
        /// 注销资源
        /// </summary>
        public override void DisposeDatas()
        {
            this.cosc.DisposeDatas();
            this.DisposeEvents();
        }
        #endregion


        #region 初始化资源
        /// <summary>
        /// 初始化资源
        /// </summary>
        public override void initDatas()
        {
            this.cosc.initDatas();
        }
        #endregion

        /// <summary>
        /// InitData runs on both view models before cosc starts its own events.
        /// </summary>
        public override void InitEvents()
        {
            ViewModel.HarmoniousConfig.ExpertModeViewModel.Instance.InitData();
            ViewModel.MotionConfig.SpeedDottingViewModel.Instance.InitData();
            this.cosc.InitEvents();
        }

        /// <summary>
        /// Each call here mirrors one call in InitEvents. The oscilloscope side is closed through
        /// its singleton view model rather than through cosc.
        /// </summary>
        public override void DisposeEvents()
        {
            ViewModel.HarmoniousConfig.ExpertModeViewModel.Instance.DisposeData();
            ViewModel.MotionConfig.SpeedDottingViewModel.Instance.Dispose();
            ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance.CloseEvents();
        }

        /// <summary>
        /// 搜索框按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // A search runs only on Enter. Other keys pass through untouched, and the search
            // receives the whole box text, even when it is empty.
            if (e.Key == Key.Enter)
            {
                if (sender is TextBox tb)
                    ViewModel.HarmoniousConfig.ExpertModeViewModel.Instance.Search(tb.Text);
            }
        }
        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            // Queued on the application dispatcher, so the new sizes apply after the current
            // handler returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Width 1200 gives 750, so MaxWidth becomes the floor of 1050. Width 1600 gives
                // 1150. The int cast drops any fraction.
                double value = e.WidthValue - 450;
                this.cosc.MaxWidth = Math.Max((int)value, 1050);
                // Height 800 gives a grid height of 535. Heights of 266 or less are clamped to 1,
                // which keeps the height from going negative.
                this.paramGrid.Height = Math.Max(e.HeightValue - 265, 1);
            }));
        }
    }
}
