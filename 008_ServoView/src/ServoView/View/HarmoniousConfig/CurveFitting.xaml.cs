/*
 * A window for fitting curves. The constructor builds the XAML tree and fills captions from the
 * Resources strings. It then binds a private CurveFittingViewModel as the DataContext. Once the
 * window has loaded, it passes the three chart controls to the view model and hides the cursors on
 * the x and y charts.
 */
using ServoView.View.Controls;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using Servo.ViewModel.HarmoniousConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// CurveFitting.xaml 的交互逻辑
    /// </summary>
    public partial class CurveFitting : Window
    {
        #region 成员变量
        /// <summary>
        /// 绑定数据源
        /// </summary>
        private CurveFittingViewModel _model = new CurveFittingViewModel();
        #endregion



        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public CurveFitting()
        {
            InitializeComponent();
            // InitText writes to named elements that InitializeComponent creates, so it must stay
            // after that call.
            InitText();
            DataContext = _model;
            //Loaded事件
            Loaded += CurveFitting_Loaded;
        }
        #endregion



        #region Loaded事件
        /// <summary>
        /// Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurveFitting_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化绑定
            _model.InitData(chart, xChart, yChart);
            //初始化视图
            xChart.HideCursor();
            // Chart setup waits for Loaded so the view model gets chart controls that are already
            // loaded.
            yChart.HideCursor();
        }
        #endregion



        #region 初始化文本
        /// <summary>
        /// 初始化文本
        /// </summary>
        private void InitText()
        {
            // Captions are read only once here. This window does not listen for language changes,
            // so its text stays as it was when the window was built.
            this.Title = Servo.Resources.Properties.Resources.CurveFitting;
            //x轴
            this.xSourceLbl.Content = Servo.Resources.Properties.Resources.Source;
            this.xChannelLbl.Content = Servo.Resources.Properties.Resources.Channel;
            this.xRatioLbl.Content = Servo.Resources.Properties.Resources.Ratio;
            this.xStartLbl.Content = Servo.Resources.Properties.Resources.StartPoint;
            //y轴
            this.ySourceLbl.Content = Servo.Resources.Properties.Resources.Source;
            this.yChannelLbl.Content = Servo.Resources.Properties.Resources.Channel;
            this.yRatioLbl.Content = Servo.Resources.Properties.Resources.Ratio;
            this.yStartLbl.Content = Servo.Resources.Properties.Resources.StartPoint;
            this.lengthLbl.Content = Servo.Resources.Properties.Resources.length;
            // The start button reuses the same CurveFitting string as the window title.
            this.startBtn.Content = Servo.Resources.Properties.Resources.CurveFitting;
            this.compareBtn.Content = Servo.Resources.Properties.Resources.CurveCompare;
        }
        #endregion
    }
}
