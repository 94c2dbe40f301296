/*
 * A precision compensation page with a correction table and a chart. It writes localized text into
 * its labels and refreshes that text on language change. When its DataContext becomes a
 * PrecisionCompViewModel, it gives the view model two grid columns and the chart, so Init must
 * follow the column assignment. The page resizes the grid and chart on CenterSizeChanged.
 * Lifecycle overrides start and dispose the view model's events.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// PrecisionCompConfig.xaml 的交互逻辑
    /// </summary>
    public partial class PrecisionCompConfig : BaseUserCtrl
    {
        public PrecisionCompConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            // Runs each time the DataContext is replaced, so a new view model is wired to the same
            // columns and chart again.
            this.DataContextChanged += (s, e) =>
            {
                if (DataContext is PrecisionCompViewModel viewModel)
                {
                    viewModel.C1 = col2;
                    viewModel.C2 = col3;
                    viewModel.Init(chart);
                }
            };
            // Turns off the minor grid lines on both the control and the Y and bottom axes of the
            // plot.
            this.chart.ScotPlot.MinorGrid = false;
            this.chart.ScotPlot.Plot.YAxis.MinorGrid(false);
            this.chart.ScotPlot.Plot.BottomAxis.MinorGrid(false);
        }
        /// <summary>
        /// Starts the view model's events only when the DataContext is already a
        /// PrecisionCompViewModel.
        /// </summary>
        public override void initDatas()
        {
            if (DataContext is PrecisionCompViewModel viewModel)
            {
                viewModel.StartEvents();
            }
        }
        public override void DisposeEvents()
        {
            base.DisposeEvents();
        }
        public override void InitEvents()
        {
            base.InitEvents();
        }
        /// <summary>
        /// Example: height 800 and width 1200 give a grid height of 680 and a chart size of 850 by
        /// 545.
        /// </summary>
        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _grid.SafeHeight(e.HeightValue - 120);
                this.chart.SetSize(Convert.ToSingle(e.WidthValue - 350), Convert.ToSingle(e.HeightValue - 255));
            });
        }

        /// <summary>
        /// Disposes the view model before the base event cleanup runs through DisposeEvents.
        /// </summary>
        public override void DisposeDatas()
        {
            if (DataContext is PrecisionCompViewModel viewModel)
            {
                viewModel.Dispose();
            }
            DisposeEvents();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            this.InitText();
        }
        /// <summary>
        /// Some captions come from LanguageManager lookups by key and others from the typed
        /// Resources properties.
        /// </summary>
        private void InitText()
        {
            this.gop1.Header= LanguageManager.Instance.GetResoucesString("校正表");
            this.col1.Header = Servo.Resources.Properties.Resources.Index;
            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("开始位置");
            this.lbl2.Content = LanguageManager.Instance.GetResoucesString("点编号");
            this.lbl3.Content = LanguageManager.Instance.GetResoucesString("间隔");
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("校正单位");
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("索引偏移");
            this.btn1.Content = LanguageManager.Instance.GetResoucesString("从文件加载");
            this.btn2.Content = Servo.Resources.Properties.Resources.SaveToDB;
            this.btn3.Content = Servo.Resources.Properties.Resources.WriteData;
            this.lblRC.Content = Servo.Resources.Properties.Resources.ReturnPoint;
            this.lblPC.Content = Servo.Resources.Properties.Resources.PrecisionCompConfig;
            this.chk1.Content = LanguageManager.Instance.GetResoucesString("使能误差校正");
        }
    }
}
