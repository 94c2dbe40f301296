/*
 * Code-behind for a single-capture oscilloscope page. The constructor adds an FFT entry to the
 * chart's right-click menu, sets all label and tab text, and subscribes to central-dock resizes
 * and language changes. The data work lives in the shared ConOscSingleViewModel singleton:
 * initDatas hands it the chart and binds the view-model it returns as DataContext. The FFT menu
 * item and DisposeEvents reach that view-model through _viewModel, which stays null until
 * initDatas has run.
 */
using System.Windows.Controls;
using Servo.BaseTool;
using ServoView.View.Controls;
using System.Windows;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using System;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// ConOscillSingleConfig.xaml 的交互逻辑
    /// </summary>
    public partial class ConOscillSingleConfig : BaseUserCtrl
    {
        public ConOscillSingleConfig()
        {
            InitializeComponent();
            // Resizing follows the central dock's size event, not this control's own layout size.
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;

            //扩展菜单
            MenuItem fft = new() { Header = LanguageManager.Instance.GetResoucesString("曲线FFT分析") };
            // Before initDatas has set _viewModel, the null-conditional call makes this click do
            // nothing.
            fft.Click += (o, e) =>
            {
                _viewModel?.OpenFFT();
            };
            fft.Visibility = Visibility.Visible;
            chart.ScotPlot.RightClickMenu.Items.Add(fft);

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Upper limit in pixels for the chart width. A value of 0 or less means there is no limit.
        /// </summary>
        public int MaxWidth { get; set; } = 0;
        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            // The size work is queued on the application dispatcher, so the controls are only
            // touched on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                double h = e.HeightValue - this.grid.Margin.Top - this.grid.Margin.Bottom;
                // The settings area has a fixed height of 155 pixels whatever the dock height is.
                sv.Height = 5 * 30 + 5;//每个label 30像素+ 5的padding

                // For a dock width of 1000 and left and right margins of 10, w = 980 × 0.99 − 26 =
                // 944.2. If MaxWidth is 800, w is capped to 800.
                double w = (e.WidthValue - this.grid.Margin.Left - this.grid.Margin.Right) * 0.99 - 26;
                if (MaxWidth > 0 && w > MaxWidth)
                {
                    w = MaxWidth;
                }
                // The chart takes the height left below the settings area. For a dock height of
                // 600 and margins of 5, h = 590 and ch = 590 − 155 − 25 = 410.
                double ch = h - sv.Height - 25;
                chart.SetSize((float)w, (float)ch);
                // The settings area is drawn 20 pixels narrower than the chart.
                sv.SafeWidth(w - 20);
            });
        }

        private void InitText()
        {
            ti1.Header = LanguageManager.Instance.GetResoucesString("采样模式/间隔");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("采样模式") + ": ";
            lbl2.Content = LanguageManager.Instance.GetResoucesString("采样频率") + ": ";
            lbl3.Content = LanguageManager.Instance.GetResoucesString("采样时间(ms)") + ": ";
            lbl4.Content = LanguageManager.Instance.GetResoucesString("触发位置(%)") + ": ";
            lbl5.Content = LanguageManager.Instance.GetResoucesString("触发阈值") + ": ";
            lbl6.Content = LanguageManager.Instance.GetResoucesString("触发通道") + ": ";
            lbl7.Content = LanguageManager.Instance.GetResoucesString("触发条件") + ": ";
            ti2.Header = LanguageManager.Instance.GetResoucesString("图表一通道配置");
            ti3.Header = LanguageManager.Instance.GetResoucesString("图表二通道配置");
            ti4.Header = LanguageManager.Instance.GetResoucesString("图表三通道配置");
            ti5.Header = LanguageManager.Instance.GetResoucesString("图表四通道配置");
            tb1.Content = LanguageManager.Instance.GetResoucesString("显示/隐藏 历史");
            gop1.Header = LanguageManager.Instance.GetResoucesString("采样过程");
            btn1.Content = LanguageManager.Instance.GetResoucesString("保存设置");
            btn2.Content = LanguageManager.Instance.GetResoucesString("读取数据");
            btn3.Content = LanguageManager.Instance.GetResoucesString("数据清除");
            btn4.Content = LanguageManager.Instance.GetResoucesString("手动触发");
            // These five buttons take their text from fixed resource properties, not from a lookup
            // by key.
            btn5.Content = Servo.Resources.Properties.Resources.Open;
            btn6.Content = Servo.Resources.Properties.Resources.Close;
            btn7.Content = Servo.Resources.Properties.Resources.Save;
            btn8.Content = Servo.Resources.Properties.Resources.LastSample;
            btn9.Content = Servo.Resources.Properties.Resources.NextSample;
        }

        #region 重写
        public override void DisposeEvents()
        {
            _viewModel?.CloseEvents();
        }

        public override void InitEvents()
        {
            ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance.InitEvents();
        }

        public override void DisposeDatas()
        {
            // The chart is cleared first, then the singleton's data is released, then the
            // view-model's events are closed.
            chart.Clear(false);
            ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance.Dispose();
            _viewModel?.CloseEvents();
        }
        private ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel _viewModel;
        public override void initDatas()
        {
            // InitData ties the singleton to this chart and returns the view-model. It is kept so
            // the FFT menu and the dispose methods can reach it.
            _viewModel = ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance.InitData(chart);
            this.DataContext = _viewModel;
        }

        #endregion

        private void ComboBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true; //用于阻止 ComboBox 自动调整滚动位置
        }
    }

}
