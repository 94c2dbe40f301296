/*
 * Code-behind for a view with two stacked charts, a draggable cursor panel and a colour-picker
 * popup, all driven by a MechanicalPropertieViewModel. initDatas creates the view model, hands it
 * both charts and makes it the DataContext and the static Instance. InitEvents, DisposeEvents,
 * DisposeDatas, the Loaded handler and the button handlers all look the view model up from
 * DataContext, so they do nothing until initDatas has run. Cursor lines moved on either chart are
 * copied onto the other through the SyncChartBtns handlers. Cursor readings from both charts are
 * merged into one list for the view model. Texts are reloaded on language change, and chart sizes
 * follow the centre area's size events.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.ViewModel;
using Servo.ViewModel.HarmoniousConfig;
using ServoView.View.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// MechanicalPropertieConfig.xaml 的交互逻辑
    /// </summary>
    public partial class MechanicalPropertieConfig : BaseUserCtrl
    {
        public MechanicalPropertieConfig() : base()
        {
            InitializeComponent();
            this.IsVisibleChanged += MechanicalPropertieConfig_IsVisibleChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            this._thumb.Visibility = Visibility.Collapsed;
            // Removing each handler before adding it keeps exactly one subscription per chart, so
            // a sync event never runs MoveLines twice.
            this.chart1.SyncChartBtns -= MoveLines1;
            this.chart2.SyncChartBtns -= MoveLines2;
            this.chart1.SyncChartBtns += MoveLines1;
            this.chart2.SyncChartBtns += MoveLines2;
            this.InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            this.Loaded += MechanicalPropertieConfig_Loaded;
        }

        /// <summary>
        /// InitCharts runs only if a view model is already the DataContext, for example when
        /// initDatas ran before the control loaded.
        /// </summary>
        private void MechanicalPropertieConfig_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as MechanicalPropertieViewModel;
            if (vm != null)
            {
                vm.InitCharts(this.chart1, this.chart2);
            }
        }


        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            this.InitText();
        }

        private void InitText()
        {
            this.btn1.Content = Servo.Resources.Properties.Resources.Open;
            this.btn2.Content = Servo.Resources.Properties.Resources.Save;

            // One translated word gives both compare buttons their labels, with suffixes 1 and 2.
            var compareText = LanguageManager.Instance.GetResoucesString("波形比较");
            this.btn3.Content = $"{compareText}1";
            this.btn4.Content = $"{compareText}2";

            this.gop1.Header = LanguageManager.Instance.GetResoucesString("滤波宽度");
            this.gop2.Header = LanguageManager.Instance.GetResoucesString("陷波器设置");
            this.gop3.Header = LanguageManager.Instance.GetResoucesString("指针");

            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("陷波器:");
            this.lbl2.Content = LanguageManager.Instance.GetResoucesString("状态:");
            this.lbl3.Content = LanguageManager.Instance.GetResoucesString("频率:");
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("带宽:");
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("衰减:");

            this.btn5.Content = Servo.Resources.Properties.Resources.Write;
            this.btn6.Content = Servo.Resources.Properties.Resources.Reset;
            this.btn7.Content = LanguageManager.Instance.GetResoucesString("滤波器配置");
            this.btn8.Content = LanguageManager.Instance.GetResoucesString("测定"); ;

            this.btn10.Content = Servo.Resources.Properties.Resources.Lock_Current_Curve;
            this.btn9.Content = Servo.Resources.Properties.Resources.Lock_Last_Curve;

            this.chk1.Content = LanguageManager.Instance.GetResoucesString("提示");
            this.btnCursor.ToolTip = Servo.Resources.Properties.Resources.Cursor;
        }

        private void MechanicalPropertieConfig_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Forwards to the current view model; it is a no-op before initDatas has set the
        /// DataContext.
        /// </summary>
        public override void InitEvents()
        {
            var vm = this.DataContext as MechanicalPropertieViewModel;
            if (vm != null)
            {
                vm.InitEvents();
            }
        }
        public override void DisposeEvents()
        {
            var vm = this.DataContext as MechanicalPropertieViewModel;
            if (vm != null)
            {
                vm.DisposeEvents();
            }
        }

        /// <summary>
        /// Clears both charts first, then frees the view model's data and also unsubscribes its
        /// events, so no separate DisposeEvents call is needed afterwards.
        /// </summary>
        public override void DisposeDatas()
        {
            this.chart1.Clear(false);
            this.chart2.Clear(false);
            var vm = this.DataContext as MechanicalPropertieViewModel;
            if (vm != null)
            {
                vm.DisposeData();
                vm.DisposeEvents();
            }
        }
        /// <summary>
        /// Each call builds a fresh view model and replaces the static Instance with it. The thumb
        /// panel gets the same view model set directly as its DataContext.
        /// </summary>
        public override void initDatas()
        {
            var vm = MechanicalPropertieViewModel.NewInstance();
            vm.InitData(this.chart1, this.chart2);
            this.DataContext = vm;
            this._thumb.DataContext = vm;
            MechanicalPropertieViewModel.Instance = vm;
        }

        /// <summary>
        /// The resize is posted to the application dispatcher, so it runs on the UI thread after
        /// the current work.
        /// </summary>
        protected virtual void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Width subtracts the grid's side margins and a fixed 346; height splits what is
                // left between the two stacked charts, minus 5. Example: 1346 by 810 with zero
                // margins gives each chart 1000 by 400 and the scroll viewer 790.
                double width = e.WidthValue - this.mainGrid.Margin.Left - this.mainGrid.Margin.Right - 346;
                double height = (e.HeightValue - this.mainGrid.Margin.Top - this.mainGrid.Margin.Bottom) * 0.5 - 5;
                this.chart1.SetSize((float)width, (float)height);
                this.chart2.SetSize((float)width, (float)height);
                this.sv.SafeHeight(e.HeightValue - this.mainGrid.Margin.Top - this.mainGrid.Margin.Bottom - 20);
            }));
        }

        /// <summary>
        /// Event value 5 copies chart1's two cursor positions onto chart2, as X for vertical lines
        /// or Y for horizontal ones, then redraws chart2 and refreshes its measurements. Value 42
        /// only rebuilds the merged readings, and any other value is ignored.
        /// </summary>
        private void MoveLines1(object sender, IntEventArgs e)
        {
            if (e != null && e.Value == 5)
            {
                var line1 = this.chart1.Line1;
                var line2 = this.chart1.Line2;
                if (line1 is ScottPlot.Plottable.VLine vline1 && line2 is ScottPlot.Plottable.VLine vline2)
                {
                    var l1 = this.chart2.Line1 as ScottPlot.Plottable.VLine;
                    var l2 = this.chart2.Line2 as ScottPlot.Plottable.VLine;
                    l1.X = vline1.X;
                    l2.X = vline2.X; ;
                    this.chart2.RefreshUI();
                }
                else if (line1 is ScottPlot.Plottable.HLine hline1 && line2 is ScottPlot.Plottable.HLine hline2)
                {
                    var l1 = this.chart2.Line1 as ScottPlot.Plottable.HLine;
                    var l2 = this.chart2.Line2 as ScottPlot.Plottable.HLine;
                    l1.Y = hline1.Y;
                    l2.Y = hline2.Y;
                    this.chart2.RefreshUI();
                }
                this.chart2.UpdateLineMeas();
            }
            else if (e != null && e.Value == 42)
            {
                this.UpdateLineMeas();
            }
        }

        /// <summary>
        /// Mirror of MoveLines1: chart2's cursor positions are copied onto chart1.
        /// </summary>
        private void MoveLines2(object sender, IntEventArgs e)
        {
            if (e != null && e.Value == 5)
            {
                var line1 = this.chart2.Line1;
                var line2 = this.chart2.Line2;
                if (line1 is ScottPlot.Plottable.VLine vline1 && line2 is ScottPlot.Plottable.VLine vline2)
                {
                    var l1 = this.chart1.Line1 as ScottPlot.Plottable.VLine;
                    var l2 = this.chart1.Line2 as ScottPlot.Plottable.VLine;
                    l1.X = vline1.X;
                    l2.X = vline2.X; ;
                    this.chart1.RefreshUI();
                }
                else if (line1 is ScottPlot.Plottable.HLine hline1 && line2 is ScottPlot.Plottable.HLine hline2)
                {
                    var l1 = this.chart1.Line1 as ScottPlot.Plottable.HLine;
                    var l2 = this.chart1.Line2 as ScottPlot.Plottable.HLine;
                    l1.Y = hline1.Y;
                    l2.Y = hline2.Y;
                    this.chart1.RefreshUI();
                }
                this.chart1.UpdateLineMeas();
            }
            else if (e != null && e.Value == 42)
            {
                this.UpdateLineMeas();
            }
        }

        /// <summary>
        /// Moves cursor A on both charts in the same direction so they stay aligned, then rebuilds
        /// the readings; the next three handlers do the same for the other steps.
        /// </summary>
        private void PreA_Click(object sender, RoutedEventArgs e)
        {
            this.chart1.PreA_Click(sender, e);
            this.chart2.PreA_Click(sender, e);
            this.UpdateLineMeas();
        }

        private void NextA_Click(object sender, RoutedEventArgs e)
        {
            this.chart1.NextA_Click(sender, e);
            this.chart2.NextA_Click(sender, e);
            this.UpdateLineMeas();
        }

        private void PreB_Click(object sender, RoutedEventArgs e)
        {
            this.chart1.PreB_Click(sender, e);
            this.chart2.PreB_Click(sender, e);
            this.UpdateLineMeas();
        }

        private void NextB_Click(object sender, RoutedEventArgs e)
        {
            this.chart1.NextB_Click(sender, e);
            this.chart2.NextB_Click(sender, e);
            this.UpdateLineMeas();
        }

        /// <summary>
        /// Hides the cursor panel and closes the cursors on both charts.
        /// </summary>
        private void CloseCursor_Click(object sender, RoutedEventArgs e)
        {
            this._thumb.Visibility = Visibility.Collapsed;
            this.chart1.CloseCursor_Click(sender, e);
            this.chart2.CloseCursor_Click(sender, e);
        }

        private void SetHLine(object sender, BoolEventArgs e)
        {
        }

        /// <summary>
        /// Builds the list the view model shows. If chart1 has at least two entries, its first
        /// entry's A and B are read as powers of ten. For example, A = 2 and B = 3 give 100 and
        /// 1000, so B_A = 900. Chart1's remaining entries follow as they are. Chart2 adds only its
        /// entries after the first. A chart with fewer than two entries adds nothing, and an empty
        /// list is still passed on.
        /// </summary>
        private void UpdateLineMeas()
        {
            var datas = new List<ChartCursorShow>();
            var list1 = this.chart1.ViewModel.CursorInfos.ToList();
            var list2 = this.chart2.ViewModel.CursorInfos.ToList();
            if (list1.Count > 1)
            {
                var model1 = new ChartCursorShow();
                model1.A = Math.Pow(10, list1[0].A);
                model1.B = Math.Pow(10, list1[0].B);
                model1.B_A = model1.B - model1.A;
                datas.Add(model1);
                list1.Skip(1).ToList().ForEach(d => { datas.Add(d); });
            }
            if (list2.Count > 1)
            {
                list2.Skip(1).ToList().ForEach(d => { datas.Add(d); });
            }
            var vm = this.DataContext as MechanicalPropertieViewModel;
            if (vm != null)
            {
                vm.SetLines(datas);
            }
        }

        /// <summary>
        /// Keeps the thumb inside the control. X is clamped to the range 0 to width minus thumb
        /// width, and Y to -30 to height minus thumb height minus 30. Example: an 800 by 600
        /// control with a 200 by 100 thumb gives X in 0..600 and Y in -30..470. The upper clamp is
        /// applied last, so it wins when the thumb is larger than the control.
        /// </summary>
        protected virtual void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is Thumb th)
            {
                double minWidth = this.RenderSize.Width;
                double minHeight = this.RenderSize.Height;

                double x = Canvas.GetLeft(th) + e.HorizontalChange;
                double y = Canvas.GetTop(th) + e.VerticalChange;

                if (x < 0)
                {
                    x = 0;
                }
                if (x > minWidth - th.Width)
                {
                    x = minWidth - th.Width;
                }

                if (y < -30)
                {
                    y = -30;
                }
                if (y > minHeight - th.Height-30)
                {
                    y = minHeight - th.Height-30;
                }

                Canvas.SetLeft(th, x);
                Canvas.SetTop(th, y);
            }
        }

        /// <summary>
        /// Shows the cursor panel and sets up lines on both charts. It rebuilds the readings, then
        /// resets and redraws both cursors.
        /// </summary>
        private void Cursor_Click(object sender, RoutedEventArgs e)
        {
            this._thumb.Visibility = Visibility.Visible;
            this.chart1.InitLines();
            this.chart2.InitLines();
            this.UpdateLineMeas();


            this.chart1.ResetCursor();
            this.chart2.ResetCursor();
            this.chart1.RefreshUI();
            this.chart2.RefreshUI();
        }

        /// <summary>
        /// Only buttons whose Tag is an int open the picker; anything else returns before the popup
        /// is touched.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn && btn.Tag is int)
            {
                int tag = (int)btn.Tag;
            }
            else
            {
                return;
            }
            // The popup is closed first, then placed under the clicked button using the button's
            // origin relative to this control, and then reopened.
            this.myPopup.IsOpen = false;

            var p = btn.TransformToAncestor(this).Transform(new Point(0, 0));
            this.myPopup.HorizontalOffset = p.X;
            this.myPopup.VerticalOffset = p.Y + btn.ActualHeight;

            // The picker is shared by all colour buttons, so callbacks left by an earlier button
            // are cleared. Otherwise a colour change could still update the earlier button's
            // series.
            this.cg.ColorChanged = null;
            this.cg.CheckChanged = null;
            this.cg.AxisChanged = null;
            this.cg.ScaleChanged = null;
            this.cg.ShowHeaderPanel = false;
            // The picker starts from the button's current background colour.
            this.cg.Color = (btn.Background as SolidColorBrush).Color;

            // The tag is read again when the colour changes. Null arguments or an empty value are
            // ignored; otherwise the tag and the chosen colour go to the view model.
            this.cg.ColorChanged = (s, args) =>
            {
                if (args is not null && args.Value.HasValue && btn.Tag is int tag)
                {
                    var vm = this.DataContext as MechanicalPropertieViewModel;
                    if (vm != null)
                    {
                        vm.UpdateColor(tag, args.Value.Value);
                    }
                }
            };
            this.myPopup.IsOpen = true;
        }

        /// <summary>
        /// Asks the view model to close the data series matching the button's integer Tag; buttons
        /// with no int Tag are ignored.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn && btn.Tag is int)
            {
                int tag = (int)btn.Tag;
                var vm = this.DataContext as MechanicalPropertieViewModel;
                if (vm != null)
                {
                    vm.CloseData(tag);
                }
            }
        }

    }
}
