/*
 * Code-behind for the multi-channel oscilloscope configuration page. It takes the
 * ConOscillogramViewModel singleton when it is constructed. initDatas hands that view-model the
 * chart and binds four line-config controls to its LineConfigs. When the central dock is resized,
 * the chart and the settings grid are resized to fit. Before the page closes, ClosingCheckData
 * asks the user to confirm when the view-model reports NeedTip.
 */
using CommunityToolkit.Mvvm.Messaging;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Events;
using Servo.Project;
using Servo.Resources.Properties;
using ServoView.View.Controls;
using ServoView.ViewModel.OscillogramConfig;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Servo.ViewModel.OscillogramConfig;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// ConOscillogramConfig.xaml 的交互逻辑
    /// </summary>
    public partial class ConOscillogramConfig : BaseUserCtrl
    {
        private ConOscillogramViewModel _model;
        public ConOscillogramConfig()
        {
            InitializeComponent();
            _model = Servo.ViewModel.OscillogramConfig.ConOscillogramViewModel.Instance;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
        }

        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                double h = e.HeightValue - this.grid.Margin.Top - this.grid.Margin.Bottom;
                // The settings grid has a fixed height of 155 pixels.
                this.gd.Height = 5 * 30 + 5;//每个label 30像素+ 5的padding;

                double w = (e.WidthValue - this.grid.Margin.Left - this.grid.Margin.Right) * 0.99 - 26;
                // For a dock height of 700 with margins of 10, h = 680 and the chart height is 680
                // − 155 − 20 = 505.
                double ch = h - this.gd.Height - 20;
                _chart.SetSize((float)w, (float)ch);
                this.gd.SafeWidth(w - 20);
            });
        }

        #region 重写
        public override void initDatas()
        {
            _model.Load(_chart);
            // The controls are bound only when there are exactly four configs. A null list or any
            // other count leaves lc1–lc4 with their existing DataContext.
            if (_model.LineConfigs?.Count == 4)
            {
                lc1.DataContext = _model.LineConfigs[0];
                lc2.DataContext = _model.LineConfigs[1];
                lc3.DataContext = _model.LineConfigs[2];
                lc4.DataContext = _model.LineConfigs[3];
            }
        }

        public override void InitEvents()
        {
        }

        public override void DisposeEvents()
        {
            _model.DisposeEvents();
        }

        public override void DisposeDatas()
        {
            // Data is released before the events are detached. The events are detached again here
            // because DisposeEvents may not have been called.
            _model.DisposeData();
            _model.DisposeEvents();
        }

        public override bool ClosingCheckData()
        {
            // When NeedTip is set, closing goes ahead only if the dialog result equals true; any
            // other result cancels the close. When NeedTip is not set, the page always closes.
            if (_model.NeedTip)
            {
                if (Message.Show(LanguageManager.Instance.GetResoucesString("离线关闭页面无法恢复通道配置，是否继续？"),
                    Servo.Resources.Properties.Resources.WarnTip,
                    MessageBoxButton.YesNo) == true)
                    return true;
                else
                    return false;
            }
            return true;

        }

        #endregion

        #region 事件

        private void T_Elapsed(object sender, ElapsedEventArgs e)
        {

        }


        #endregion

        #region 语言切换
        public void InitText()
        {
            // The text comes from typed resource properties. The LanguageChanged handler runs this
            // method again so the text follows the current language.
            lblFreq.Content = Servo.Resources.Properties.Resources.SampleFreqTip;
            lblSampleTime.Content = Servo.Resources.Properties.Resources.SampleTimeTip;
            btnStart.Content = Servo.Resources.Properties.Resources.Gather;
            btnRecord.Content = Servo.Resources.Properties.Resources.Record;
            btnOpen.Content = Servo.Resources.Properties.Resources.Open;
            btnClose.Content = Servo.Resources.Properties.Resources.Close;
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }
        #endregion
    }
}
