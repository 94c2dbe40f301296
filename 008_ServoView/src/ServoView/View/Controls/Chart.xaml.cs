using ScottPlot;
using ScottPlot.Plottable;
using ScottPlot.Renderable;
using Servo.BaseTool.Events;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace ServoView.View.Controls
{
    /// <summary>
    /// 曲线图: lines on their own Y axes (axis index 2 + user axis), a tip that follows the
    /// mouse, A/B cursors with the values between them, and the line labels to show or hide lines.
    /// </summary>
    public partial class Chart : UserControl
    {
        protected readonly object _lock = new object();

        /// <summary>
        /// Right end of the X range the chart shows after a reset.
        /// </summary>
        protected double _max = 10;

        private double _invert = 1;
        private readonly List<double> _xUnits = new List<double>();
        private readonly List<int> _scales = new List<int>();
        private readonly List<bool> _realTime = new List<bool>();

        public EventHandler<LineConfigEventArgs> LinePropertyChanged;

        public ChartViewModel ViewModel { get; } = new ChartViewModel();

        public List<DataLogger> Lines { get; } = new List<DataLogger>();

        /// <summary>
        /// The Y axes the lines use; NewLine's axisIndex picks one.
        /// </summary>
        public List<Axis> UserAxes { get; } = new List<Axis>();

        protected Dictionary<int, Tooltip> Tips { get; } = new Dictionary<int, Tooltip>();

        /// <summary>
        /// The vertical line that marks where the tip reads the lines.
        /// </summary>
        protected VLine LineTip { get; private set; }

        /// <summary>
        /// Lines label themselves: NewLine adds the label to ViewModel.
        /// </summary>
        public bool CustomLines { get; set; }

        public DispatcherTimer RefreshTimer { get; } = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };

        public DefaultPlot ScotPlot => scotChart;

        public bool ShowTimeMs
        {
            get => scotChart.ShowTimeMs;
            set => scotChart.ShowTimeMs = value;
        }

        protected virtual string ShowLabel => ShowTimeMs ? "[ms]" : "[s]";

        public Chart()
        {
            InitializeComponent();
            DataContext = ViewModel;
            scotChart.Lines = Lines;
            ViewModel.LblItemChanged += Label_Changed;
            ViewModel.IsSelHLine += (s, e) =>
            {
                if (Line1 != null)
                {
                    InitLines();
                    RefreshUI();
                }
            };
            RefreshTimer.Tick += (s, e) => RefreshUI();
        }

        #region 曲线

        /// <summary>
        /// Clears lines, axes and limits and gives the chart its start layout.
        /// </summary>
        public void InitChart(bool resetAxes)
        {
            Clear(false);
            if (resetAxes)
            {
                lock (_lock)
                {
                    UserAxes.ForEach(x => scotChart.Plot.RemoveAxis(x));
                    UserAxes.Clear();
                    scotChart.Plot.LeftAxis.IsVisible = true;
                }
                scotChart.Clear();
            }
            scotChart.Plot.BottomAxis.Label(ShowLabel);
            scotChart.Plot.BottomAxis.MajorGrid(true, DefaultPlot.dark);
            scotChart.ResetMinorGrid(scotChart.MinorGrid);
            SetXLimits(0, 0, _max);
            RefreshUI();
        }

        /// <summary>
        /// Adds a line on Y axis axisIndex and gives back its index. The default colour is the
        /// next of DefaultColor; showScale 0 hides the axis scale; xUnit is the X step AddData
        /// uses (0: the sample interval of SetInvert).
        /// </summary>
        public int NewLine(string name, System.Drawing.Color color = default, double thickness = 1, int axisIndex = 0, bool isDisplay = true, bool isRealTime = false, int showScale = 1, double xUnit = 0)
        {
            if (color.IsEmpty)
                color = DefaultColor.NextColor();
            lock (_lock)
            {
                var axis = GetUserAxis(axisIndex);
                axis.IsVisible = showScale > 0;
                var line = scotChart.Plot.AddDataLogger(color, thickness, name);
                line.YAxisIndex = axis.AxisIndex;
                line.Index = Lines.Count;
                line.IsVisible = isDisplay;
                Lines.Add(line);
                _xUnits.Add(xUnit);
                _scales.Add(showScale);
                _realTime.Add(isRealTime);
            }
            if (CustomLines)
                ViewModel.AddLineLabel(color, name, Lines.Count - 1, isDisplay);
            return Lines.Count - 1;
        }

        private Axis GetUserAxis(int axisIndex)
        {
            // The lines' own axes replace the plot's left axis.
            scotChart.Plot.LeftAxis.IsVisible = false;
            while (UserAxes.Count <= axisIndex)
            {
                var axis = scotChart.Plot.AddAxis(Edge.Left, UserAxes.Count + 2);
                axis.MajorGrid(UserAxes.Count == 0 && scotChart.MajorGrid, DefaultPlot.dark);
                UserAxes.Add(axis);
            }
            return UserAxes[axisIndex];
        }

        /// <summary>
        /// The time in seconds between two samples; AddData places sample n at n * invert.
        /// </summary>
        public void SetInvert(double invert)
        {
            if (invert > 0 && !double.IsInfinity(invert))
                _invert = invert;
        }

        public void AddData(int index, double no, double y)
        {
            if (index < 0 || index >= Lines.Count)
                return;
            var unit = _xUnits[index] > 0 ? _xUnits[index] : _invert * (ShowTimeMs ? 1000 : 1);
            lock (_lock)
            {
                Lines[index].Add(no * unit, y);
            }
        }

        /// <summary>
        /// Adds a point as it is, without refreshing or moving the axes.
        /// </summary>
        public void AddDataWithNoSet(int index, double x, double y)
        {
            if (index < 0 || index >= Lines.Count)
                return;
            lock (_lock)
            {
                Lines[index].Add(x, y);
            }
        }

        public void SetDatas(int index, IEnumerable<Coordinate> datas)
        {
            if (index < 0 || index >= Lines.Count)
                return;
            lock (_lock)
            {
                Lines[index].Clear();
                if (datas != null)
                    Lines[index].AddRange(datas);
            }
            SetTipByX(LineTip?.X ?? 0);
        }

        /// <summary>
        /// Removes the points of all lines and keeps the lines.
        /// </summary>
        public void ClearDatas()
        {
            lock (_lock)
            {
                Lines.ForEach(x => x.Clear());
            }
            RefreshUI();
        }

        public virtual void Clear(bool keepMeas = false)
        {
            lock (_lock)
            {
                Lines.ForEach(x => scotChart.Plot.Remove(x));
                Lines.Clear();
                _xUnits.Clear();
                _scales.Clear();
                _realTime.Clear();
                foreach (var tip in Tips.Values)
                    scotChart.Plot.Remove(tip);
                Tips.Clear();
                if (!keepMeas)
                {
                    RemoveCursors();
                }
            }
            if (!keepMeas)
                ViewModel.SetLines(null);
            RefreshUI();
        }

        public void UpdateLineColor(int index, System.Drawing.Color color, bool updateLabel)
        {
            if (index < 0 || index >= Lines.Count)
                return;
            Lines[index].Color = color;
            if (updateLabel)
                ViewModel.UpdateLineColor(color, index);
        }

        public void UpdateLineText(int index, string text)
        {
            if (index < 0 || index >= Lines.Count)
                return;
            Lines[index].Label = text;
            ViewModel.UpdateLineText(text, index);
        }

        private void Label_Changed(object sender, LblItem e)
        {
            if (e == null || e.Index < 0 || e.Index >= Lines.Count)
                return;
            Lines[e.Index].IsVisible = e.IsChecked;
            if (Tips.TryGetValue(e.Index, out var tip))
                tip.IsVisible = e.IsChecked && tipBtn.IsChecked == true;
            LinePropertyChanged?.Invoke(this, new LineConfigEventArgs(null, e.IsChecked, -1, e.Index, -1));
            RefreshUI();
        }

        #endregion

        #region 坐标轴

        /// <summary>
        /// Shows [xStart, xEnd]; the zoom button goes back to [xStart, xMaxStart] (xEnd when not
        /// given).
        /// </summary>
        public void SetXLimits(int xAxisIndex = 0, double xStart = 0, double xEnd = 10, double xMaxStart = double.NaN)
        {
            _max = double.IsNaN(xMaxStart) ? xEnd : xMaxStart;
            scotChart.SetXLimits(xAxisIndex, xStart, _max);
            scotChart.Plot.GetSettings(true).GetXAxis(xAxisIndex)?.Dims.SetAxis(xStart, xEnd);
        }

        /// <summary>
        /// X from 0 to xMax; autoY fits the Y axis of the line to its points.
        /// </summary>
        public void SetAxisLimits(int index, double xMax, bool autoY = false)
        {
            SetXLimits(0, 0, xMax);
            if (autoY && index >= 0 && index < Lines.Count)
                FitY(Lines[index].YAxisIndex);
        }

        /// <summary>
        /// Fits every Y axis to its lines, with a margin, and keeps that as its zoom range.
        /// </summary>
        public void ResetPadding()
        {
            foreach (var axis in UserAxes)
                FitY(axis.AxisIndex);
        }

        private void FitY(int yAxisIndex)
        {
            List<Coordinate> points;
            lock (_lock)
            {
                points = Lines.Where(x => x.YAxisIndex == yAxisIndex && x.IsVisible).SelectMany(x => x.Data).Where(x => x.IsFinite()).ToList();
            }
            if (points.Count == 0)
                return;
            double min = points.Min(x => x.Y), max = points.Max(x => x.Y);
            var pad = (max - min) * 0.1;
            if (pad == 0) pad = Math.Abs(max) * 0.1 + 1;
            scotChart.SetYLimits(yAxisIndex, min - pad, max + pad);
        }

        public void AutoSize()
        {
            ResetPadding();
            scotChart.Plot.AxisAutoX(0, 0);
            RefreshUI();
        }

        /// <summary>
        /// Title of the first Y axis.
        /// </summary>
        public void SetAxisLabel(string label)
        {
            GetUserAxis(0).Label(label);
        }

        public void SetXLabel(string label)
        {
            scotChart.Plot.BottomAxis.Label(label);
        }

        public void SetSize(float width, float height)
        {
            if (width > 0) Width = width;
            if (height > 0) Height = height;
        }

        #endregion

        #region 刷新

        public void StartRealTimeChart()
        {
            RefreshTimer.Start();
        }

        public void StopRealTimeChart()
        {
            RefreshTimer.Stop();
        }

        /// <summary>
        /// Redraws (from any thread). Real-time lines scroll: once the newest point passes the
        /// right end, the X range moves with it.
        /// </summary>
        public void RefreshUI()
        {
            Dispatcher.BeginInvoke(() =>
            {
                double last = double.NaN;
                lock (_lock)
                {
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        if (_realTime[i] && Lines[i].Count > 0)
                            last = double.IsNaN(last) ? Lines[i].Data[^1].X : Math.Max(last, Lines[i].Data[^1].X);
                    }
                }
                var xAxis = scotChart.Plot.BottomAxis;
                if (!double.IsNaN(last) && last > xAxis.Dims.Max)
                    xAxis.Dims.SetAxis(last - xAxis.Dims.Span, last);
                // Drawn under the lock: capture threads add points meanwhile.
                lock (_lock)
                {
                    scotChart.Refresh();
                }
            });
        }

        #endregion

        #region 提示与游标

        public void SetShowTip(bool show)
        {
            tipBtn.IsChecked = show;
            ShowTip(show);
        }

        private void ShowTip(bool show)
        {
            lock (_lock)
            {
                if (show && LineTip == null)
                {
                    LineTip = scotChart.Plot.AddVerticalLine(0, System.Drawing.Color.Gray, 1, LineStyle.Dash);
                }
                if (LineTip != null)
                    LineTip.IsVisible = show;
                foreach (var tip in Tips.Values)
                    tip.IsVisible = show;
            }
            tipThumb.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            RefreshUI();
        }

        protected virtual string GetXShow(double x)
        {
            return x.ToString("0.####");
        }

        /// <summary>
        /// Reads every shown line at x into the tip text.
        /// </summary>
        protected virtual void SetTipByX(double mouseCoordX)
        {
            if (LineTip == null || !LineTip.IsVisible)
                return;
            var texts = new List<string> { "X=" + GetXShow(mouseCoordX) + ShowLabel };
            lock (_lock)
            {
                foreach (var line in Lines.Where(x => x.IsVisible))
                {
                    var point = line.GetClosedData(mouseCoordX, true);
                    if (point.IsFinite())
                        texts.Add(line.Label + ": " + point.Y.ToString("0.####"));
                }
            }
            ViewModel.TipInfo = string.Join("\n", texts);
        }

        protected virtual void ScotChart_MouseMove(object sender, MouseEventArgs e)
        {
            if (LineTip == null || !LineTip.IsVisible)
                return;
            var (x, _) = scotChart.GetMouseCoordinates(0, UserAxes.FirstOrDefault()?.AxisIndex ?? 0);
            LineTip.X = x;
            SetTipByX(x);
            lock (_lock)
            {
                scotChart.Refresh(true);
            }
        }

        protected virtual void ScotChart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Raised with 0 hand, 1 cross, 2 tip, 3 line change (so a twin chart can follow), 5 when
        /// a cursor was moved and 42 when the cursor readout was rebuilt.
        /// </summary>
        public EventHandler<IntEventArgs> SyncChartBtns;

        /// <summary>
        /// Cursor A and B: vertical lines reading X, or horizontal lines (ViewModel.CheckV)
        /// reading Y.
        /// </summary>
        public AxisLine Line1 { get; private set; }

        public AxisLine Line2 { get; private set; }

        private bool HorizontalCursors => ViewModel.CheckV;

        private int CursorYAxis => UserAxes.FirstOrDefault()?.AxisIndex ?? 0;

        private static double Pos(AxisLine line) => line is HLine h ? h.Y : ((VLine)line).X;

        private static void SetPos(AxisLine line, double val)
        {
            if (line is HLine h) h.Y = val; else ((VLine)line).X = val;
        }

        /// <summary>
        /// Creates the two cursors (if there are none) of the kind the view model selects.
        /// </summary>
        public void InitLines()
        {
            lock (_lock)
            {
                if (Line1 != null && (Line1 is HLine) == HorizontalCursors)
                    return;
                RemoveCursors();
                Line1 = NewCursor("A", System.Drawing.Color.Orange);
                Line2 = NewCursor("B", System.Drawing.Color.Cyan);
            }
            ResetCursor();
        }

        private AxisLine NewCursor(string label, System.Drawing.Color color)
        {
            AxisLine line = HorizontalCursors
                ? scotChart.Plot.AddHorizontalLine(0, color, 1, LineStyle.Solid, label)
                : scotChart.Plot.AddVerticalLine(0, color, 1, LineStyle.Solid, label);
            line.YAxisIndex = CursorYAxis;
            line.DragEnabled = true;
            line.PositionLabel = true;
            line.Dragged += (s, e) =>
            {
                UpdateLineMeas();
                SyncChartBtns?.Invoke(this, new IntEventArgs(5));
            };
            return line;
        }

        /// <summary>
        /// Puts the cursors at a third and two thirds of the shown range.
        /// </summary>
        public void ResetCursor()
        {
            if (Line1 == null || Line2 == null)
                return;
            var settings = scotChart.Plot.GetSettings(true);
            var axis = HorizontalCursors ? settings.GetYAxis(CursorYAxis) : settings.GetXAxis(0);
            if (axis == null)
                return;
            SetPos(Line1, axis.Dims.Min + axis.Dims.Span / 3);
            SetPos(Line2, axis.Dims.Min + axis.Dims.Span * 2 / 3);
            UpdateLineMeas();
        }

        /// <summary>
        /// Vertical cursors step from point to point of the first line; horizontal ones by a
        /// hundredth of the shown range.
        /// </summary>
        private void Step(AxisLine line, int dir)
        {
            if (line == null)
                return;
            var pos = Pos(line);
            if (line is VLine && Lines.Count > 0 && Lines[0].Count > 0)
            {
                List<double> xs;
                lock (_lock)
                {
                    xs = Lines[0].Data.Select(x => x.X).OrderBy(x => x).ToList();
                }
                var next = dir > 0 ? xs.FirstOrDefault(x => x > pos, xs[^1]) : xs.LastOrDefault(x => x < pos, xs[0]);
                SetPos(line, next);
            }
            else
            {
                var axis = scotChart.Plot.GetSettings(true).GetYAxis(CursorYAxis);
                if (axis != null)
                    SetPos(line, pos + dir * axis.Dims.Span / 100);
            }
            UpdateLineMeas();
            RefreshUI();
        }

        public void PreA_Click(object sender, RoutedEventArgs e) => Step(Line1, -1);

        public void NextA_Click(object sender, RoutedEventArgs e) => Step(Line1, 1);

        public void PreB_Click(object sender, RoutedEventArgs e) => Step(Line2, -1);

        public void NextB_Click(object sender, RoutedEventArgs e) => Step(Line2, 1);

        public void CloseCursor_Click(object sender, RoutedEventArgs e)
        {
            lock (_lock)
            {
                RemoveCursors();
            }
            ViewModel.SetLines(null);
            RefreshUI();
        }

        /// <summary>
        /// Cursor readout: the first row holds the two cursor positions, then one row per shown
        /// line with its values at A and B and the statistics of its points between them.
        /// </summary>
        public void UpdateLineMeas()
        {
            if (Line1 == null || Line2 == null)
                return;
            double a = Pos(Line1), b = Pos(Line2);
            double from = Math.Min(a, b), to = Math.Max(a, b);
            bool vertical = Line1 is VLine;
            var infos = new List<ChartCursorShow> { new ChartCursorShow { Name = vertical ? "X" : "Y", A = a, B = b, B_A = b - a } };
            if (vertical)
            {
                lock (_lock)
                {
                    foreach (var line in Lines.Where(x => x.IsVisible))
                    {
                        var ya = line.GetClosedData(a, true);
                        var yb = line.GetClosedData(b, true);
                        var ys = line.Data.Where(p => p.X >= from && p.X <= to).Select(p => p.Y).ToList();
                        var info = new ChartCursorShow
                        {
                            Name = line.Label,
                            A = ya.IsFinite() ? ya.Y : 0,
                            B = yb.IsFinite() ? yb.Y : 0,
                        };
                        info.B_A = info.B - info.A;
                        if (ys.Count > 0)
                        {
                            info.MIN = ys.Min();
                            info.MAX = ys.Max();
                            info.AVG = ys.Average();
                            info.RMS = Math.Sqrt(ys.Sum(y => y * y) / ys.Count);
                        }
                        infos.Add(info);
                    }
                }
            }
            ViewModel.SetLines(infos);
            SyncChartBtns?.Invoke(this, new IntEventArgs(42));
        }

        private void RemoveCursors()
        {
            if (Line1 != null) scotChart.Plot.Remove(Line1);
            if (Line2 != null) scotChart.Plot.Remove(Line2);
            Line1 = Line2 = null;
        }

        /// <summary>
        /// 平移: left drag pans.
        /// </summary>
        public void HandClick(object sender, RoutedEventArgs e)
        {
            scotChart.Configuration.LeftClickDragPan = true;
            scotChart.Configuration.LeftClickZoom = false;
            if (sender != null) SyncChartBtns?.Invoke(this, new IntEventArgs(0));
        }

        /// <summary>
        /// 框选放大: left drag zooms to the rectangle.
        /// </summary>
        public void CrossClick(object sender, RoutedEventArgs e)
        {
            scotChart.Configuration.LeftClickDragPan = false;
            scotChart.Configuration.LeftClickZoom = true;
            if (sender != null) SyncChartBtns?.Invoke(this, new IntEventArgs(1));
        }

        public void ShowTipClick(object sender, RoutedEventArgs e)
        {
            if (sender == null)
                tipBtn.IsChecked = tipBtn.IsChecked != true;
            ShowTip(tipBtn.IsChecked == true);
            if (sender != null) SyncChartBtns?.Invoke(this, new IntEventArgs(2));
        }

        /// <summary>
        /// Switches the cursors between vertical and horizontal.
        /// </summary>
        public void ChangeLineClick(object sender, RoutedEventArgs e)
        {
            ViewModel.CheckV = !ViewModel.CheckV;
            if (Line1 != null)
            {
                InitLines();
                RefreshUI();
            }
            if (sender != null) SyncChartBtns?.Invoke(this, new IntEventArgs(3));
        }

        #endregion

        #region XAML组件响应事件

        private void BtnCursor_Click(object sender, RoutedEventArgs e)
        {
            bool on = btnCursor.IsChecked == true;
            cursorGrid.Visibility = on ? Visibility.Visible : Visibility.Collapsed;
            if (on)
            {
                InitLines();
                RefreshUI();
            }
            else
            {
                CloseCursor_Click(sender, e);
            }
        }

        internal virtual void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is not Thumb thumb)
                return;
            Canvas.SetLeft(thumb, Math.Max(0, Canvas.GetLeft(thumb) + e.HorizontalChange));
            Canvas.SetTop(thumb, Math.Max(0, Canvas.GetTop(thumb) + e.VerticalChange));
        }

        #endregion
    }
}
