/*
 * A chart whose X values are log10 of frequency. GetXShow turns them back into whole numbers for
 * display. HandlleLogData converts input X values to log10 and drops points below 10. It sets
 * decade-labelled manual ticks and adds the line, plus a green horizontal line on Y axis 2. Mouse
 * moves raise FindLine with the tip's X, and AddChart moves the tip to an X supplied from outside.
 * Right-click items raise LockLine, and HandleMenu decides which items show. Clear removes the
 * horizontal line and restores automatic ticks before the base clear.
 */
using ScottPlot;
using ScottPlot.Plottable;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace ServoView.View.Controls
{
    /// <summary>
    /// 时序图
    /// </summary>
    public class LogChart : Chart
    {
        /// <summary>
        /// Raised from mouse moves with the tip's X, in log10 units.
        /// </summary>
        public EventHandler<DoubleEventArgs> FindLine;

        /// <summary>
        /// Carries 1 for lock current, 2 for lock last and 0 for unlock.
        /// </summary>
        public EventHandler<IntEventArgs> LockLine;

        MenuItem lockLast;
        MenuItem lockCurrent;
        MenuItem unLock;

        /// <summary>
        /// Created on the first HandlleLogData call and removed and nulled in Clear.
        /// </summary>
        HLine hLine;

        protected override string ShowLabel => "[hz]";

        public LogChart()
        {
            InitializeComponent();
            // The initial X range 0 to 1 shows as 1 to 10 once GetXShow applies 10^x.
            _max = 1;
            scotChart.SetXLimits(0, 0, _max);
            tipBtn.Visibility = Visibility.Collapsed;
            btnCursor.Visibility = Visibility.Collapsed;
            zoomBtn.Visibility = Visibility.Collapsed;
            scaleBtn.Visibility = Visibility.Collapsed;
            btn3.Visibility = Visibility.Collapsed;
            CustomLines = true;
            scotChart.Plot.BottomAxis.TickLabelFormat(d => d.ToString("0.####"));
            InitMenu();
        }

        private void InitMenu()
        {
            lockCurrent = new MenuItem { Header = Servo.Resources.Properties.Resources.Lock_Current_Curve };
            lockCurrent.Click += (o, e) => LockLine?.Invoke(null, new IntEventArgs(1));
            scotChart.RightClickMenu.Items.Add(lockCurrent);

            lockLast = new MenuItem { Header = Servo.Resources.Properties.Resources.Lock_Last_Curve };
            lockLast.Click += (o, e) => LockLine?.Invoke(null, new IntEventArgs(2));
            scotChart.RightClickMenu.Items.Add(lockLast);

            unLock = new MenuItem { Header = Servo.Resources.Properties.Resources.Unlock_Curve };
            unLock.Click += (o, e) => LockLine?.Invoke(null, new IntEventArgs(0));
            scotChart.RightClickMenu.Items.Add(unLock);

            // The menu items stay hidden until HandleMenu is called.
            lockCurrent.Visibility = Visibility.Collapsed;
            lockLast.Visibility = Visibility.Collapsed;
            unLock.Visibility = Visibility.Collapsed;
        }

        protected override void ScotChart_MouseMove(object sender, MouseEventArgs e)
        {
            base.ScotChart_MouseMove(sender, e);
            //寻找点
            if (LineTip != null && LineTip.X > 0)
            {
                FindLine?.Invoke(this, new DoubleEventArgs(LineTip.X));
            }
        }

        protected override string GetXShow(double x)
        {
            // For example, x = 2 is shown as "100".
            return Math.Pow(10, x).ToString("F0");
        }

        public List<(double, Color)> FindAllY(double x)
        {
            var res = new List<(double, Color)>();
            foreach (var line in Lines)
            {
                var t = line.GetClosedData(x, true);
                // A line with no finite nearby point, or with X of 0, adds Y 0. This keeps exactly
                // one entry per line, in Lines order.
                if (t.IsFinite() && t.X != 0)
                {
                    res.Add((t.Y, line.Color));
                }
                else
                {
                    res.Add((0, line.Color));
                }
            }

            return res;
        }


        #region 对外方法

        /// <summary>
        /// 清除曲线
        /// </summary>
        /// <param name="keepMeas"></param>
        public override void Clear(bool keepMeas = false)
        {
            if (hLine != null)
            {
                // The line is taken off the plot under _lock.
                lock (_lock)
                {
                    hLine.IsVisible = false;
                    scotChart.Plot.Remove(hLine);
                    hLine = null;
                }
            }

            // HandlleLogData set manual log ticks, so the automatic ticks are put back here.
            scotChart.Plot.XAxis.AutomaticTickPositions();
            base.Clear(keepMeas);
        }

        /// <summary>
        /// 添加曲线
        /// </summary>
        public void AddChart(DoubleEventArgs e)
        {
            if (LineTip == null)
            {
                return;
            }

            // The tip moves to the given X before SetTipByX refreshes the tooltips there.
            LineTip.X = e.Value;
            SetTipByX(e.Value);
            RefreshUI();
        }

        /// <summary>
        /// 处理频谱数据
        /// </summary>
        /// <param name="xs"></param>
        /// <param name="ys"></param>
        /// <param name="name"></param>
        /// <param name="color"></param>
        public void HandlleLogData(List<double> xs, List<double> ys, string name, Color color, bool startWith1 = true)
        {
            var plot = scotChart.Plot;

            if (hLine == null)
            {
                hLine = plot.AddHorizontalLine(0, Color.Green);
                hLine.YAxisIndex = 2;
            }

            // xs must not be empty, because Max throws on an empty sequence.
            var logDatas = MathHelper.GetLogDatas(xs.Max());

            var intervals = logDatas.Select(x => (Math.Log10(x))).ToArray();
            // Only exact decades such as 10, 100 and 1000 get a label. For example, 20 gives log10
            // of about 1.301, so its label is blank.
            var sss = logDatas.Select(x => (Math.Log10(x) % 1 == 0) ? x.ToString("G") : "").ToArray();

            plot.XAxis.ManualTickPositions(intervals, sss);
            // For a max X of 1000, _max is log10(1010), about 3.004, which is just past the last
            // decade.
            _max = Math.Log10(xs.Max() + 10);

            int index = NewLine(name, color, 1.5, 0, true, false);
            UserAxes[0].TickLabelStyle(Color.Black);

            List<Coordinate> datas = new List<Coordinate>();
            for (int ii = 0; ii < xs.Count; ii++)
            {
                var x = Math.Log10(xs[ii]);
                // This keeps only X values of 10 or more. Zero gives log10 of -infinity and
                // negatives give NaN, and both fail this test and are skipped.
                if (!(x >= Math.Log10(10)))
                {
                    continue;
                }

                datas.Add(new Coordinate(x, ys[ii]));
            }

            //给曲线赋值
            SetDatas(index, datas);
            var (min, max) = scotChart.GetXLimits();
            // The left limit stays at 0 and the right limit never shrinks below the current view,
            // so a shorter new line does not cut off older ones.
            scotChart.SetXLimits(0, 1, Math.Max(_max, max));
            scotChart.Plot.AxisAutoY();
            ResetPadding();
            RefreshUI();
        }

        public void HandleMenu(bool hasLast, bool hasCurrent, bool isRelease)
        {
            // The lock items appear only while the curve is not released, and unlock appears only
            // while it is.
            lockLast.Visibility = (hasLast && !isRelease) ? Visibility.Visible : Visibility.Collapsed;
            lockCurrent.Visibility = (hasCurrent && !isRelease) ? Visibility.Visible : Visibility.Collapsed;
            unLock.Visibility = isRelease ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region XAML组件响应事件

        internal override void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            if (thumb is null)
            {
                return;
            }

            // The thumb is moved by the drag delta from its current Canvas position.
            var newLeft = Canvas.GetLeft(thumb) + e.HorizontalChange;
            var newTop = Canvas.GetTop(thumb) + e.VerticalChange;

            Canvas.SetLeft(thumb, newLeft);
            Canvas.SetTop(thumb, newTop);

        }
        #endregion
    }
}
