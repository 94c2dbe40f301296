/*
 * Code-behind for a curve-analysis page. A signal-configuration group holding a chart sits on the
 * left and a parameter group on the right. The chart is set up in the constructor. initDatas
 * passes it on only if the DataContext, set from outside, is a CurveAnalysisViewModel. On
 * central-dock resizes, the two halves are recomputed. Mouse wheel input over the list view is
 * sent out again as a bubbling MouseWheel event. The event overrides are empty, and
 * ClosingCheckData always allows closing.
 */
using System;
using Servo.BaseTool;
using ServoView.View.Controls;
using ServoView.ViewModel.OscillogramConfig;
using CommunityToolkit.Mvvm.Messaging;
using Servo.Project;
using ScottPlot;
using System.Windows.Controls;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// CurveAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class CurveAnalysis : BaseUserCtrl
    {
        public CurveAnalysis()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            listView.PreviewMouseWheel += ListView_PreviewMouseWheel;
            // Time-in-milliseconds display is enabled before InitChart(true) runs, so the chart is
            // built with that setting.
            _chart.ShowTimeMs = true;
            _chart.InitChart(true);
        }

        private void ListView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy of the wheel input is raised as a bubbling MouseWheel event from the list
            // view. The original preview event is not marked handled, so it still reaches the list
            // view.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = e.Source;
            listView.RaiseEvent(eventArg);
        }

        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // h0 is the height of half the page and w is the width of half the page. For a
                // dock of 1200 × 800 with margins of 10, h0 = 780 / 2 − 5 = 385, h = 770 and w =
                // 1180 / 2 − 20 = 570.
                double h0 = (e.HeightValue - this.grid.Margin.Top - this.grid.Margin.Bottom) / 2 - 5;
                double h = h0 * 2;
                double w = (e.WidthValue - this.grid.Margin.Left - this.grid.Margin.Right) / 2 - 20;

                this.grid.SafeHeight(h);
                this.groupLT.SafeHeight(h0);
                // The chart shares the left-top group's height h0. The right group spans the full
                // height h.
                this._chart.SetSize((float)(w), (float)h0);
                this.groupR.SafeHeight(h);
                this.groupR.SafeWidth(w);
            });
        }

        #region 重写


        public override void initDatas()
        {
            // If the DataContext is null or of another type, the chart is never handed to a
            // view-model.
            if (this.DataContext is CurveAnalysisViewModel mod)
            {
                mod.Init(_chart);
            }
        }

        public override void InitEvents()
        {
        }

        public override void DisposeEvents()
        {
        }

        public override void DisposeDatas()
        {
        }

        public override bool ClosingCheckData()
        {
            return true;
        }


        #endregion

        #region 语言切换
        public void InitText()
        {
            // Group headers and labels are looked up by key through LanguageManager. The method
            // runs again on every language change.
            groupLT.Header = LanguageManager.Instance.GetResoucesString("信号配置");
            groupR.Header = LanguageManager.Instance.GetResoucesString("参数配置");
            lblSignMode.Content = LanguageManager.Instance.GetResoucesString("信号模式");
            lblSignTime.Content = LanguageManager.Instance.GetResoucesString("信号时间(ms)");
            lblSignCycle.Content = LanguageManager.Instance.GetResoucesString("循环次数");
            lblGenWay.Content = LanguageManager.Instance.GetResoucesString("生成方式");
            rbGen0.Content = LanguageManager.Instance.GetResoucesString("相对");
            rbGen1.Content = LanguageManager.Instance.GetResoucesString("绝对");
            lblLink1Mode.Content = LanguageManager.Instance.GetResoucesString("连接模式");
            lblSignCount.Content = LanguageManager.Instance.GetResoucesString("信号段数");
            lblSignUnit.Content = LanguageManager.Instance.GetResoucesString("指令单位");
            lblTriggerMode.Content = LanguageManager.Instance.GetResoucesString("触发模式");
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }
        #endregion
    }
}
