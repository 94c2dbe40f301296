/*
 * A log-scaled chart whose draggable marker points let the user pick values against the first
 * plotted line. Marker X coordinates are stored as log10 of the real value, so the real value is
 * 10 raised to X. A left click takes the marker nearest in X: if it lies within six pixels on both
 * axes, the marker is held; otherwise it is moved to the click and reported. While a marker is
 * held, each mouse move recomputes its Y through Calc and reports it through Update until the
 * button is released.
 */
using ScottPlot.Plottable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ServoView.View.Controls
{
    /// <summary>
    /// 带点选中能力的log坐标系
    /// </summary>
    public class PointLogChart : LogChart
    {
        /// <summary>
        /// Markers are kept in insertion order, and their list index is the one passed to Update,
        /// UpdatePoint and UpdateText. FindClosedPoint treats the first and last entries as the
        /// ends on the X axis.
        /// </summary>
        private List<MarkerPlot> _markerPlots = new List<MarkerPlot>();
        /// <summary>
        /// Index of the marker being dragged, or -1 when none is held.
        /// </summary>
        private int _selectedPoint { get; set; } = -1;
        
        /// <summary>
        /// Maps a real X value, not its log, to the Y shown for a dragged marker.
        /// </summary>
        public Func<double, double>? Calc;

        public Action<int, double>? Update;

        /// <summary>
        /// Upper bound on the real X value a drag may reach; the lower bound is fixed at 10.
        /// </summary>
        public int XLimit;

        public PointLogChart()
        {
            // Click zoom and drag pan are turned off so the left button is free for picking
            // markers.
            scotChart.Backend.UpdateCursor(ScottPlot.Cursor.Arrow);
            scotChart.Configuration.LeftClickZoom = false;
            scotChart.Configuration.LeftClickDragPan = false;
            btnPanel.Visibility = System.Windows.Visibility.Collapsed;
            lineList.Visibility = System.Windows.Visibility.Collapsed;

            scotChart.MouseUp += ScotChart_MouseUp;
        }

        private void ScotChart_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _selectedPoint = -1;
        }

        protected override void ScotChart_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Lines.Count < 1)
            {
                return;
            }
            // Mouse position in the axes of the first line; X is in log units here.
            var (X, Y) = scotChart.GetMouseCoordinates(0, Lines[0].YAxisIndex);
            var picked = FindClosedPoint(X);
            if (picked != null)
            {
                // Converts the six-pixel hit tolerance into axis units. For example, at 0.01 units
                // per pixel, a click within 0.06 of the marker counts as a hit.
                var unitPerPixeX = this.scotChart.Plot.GetSettings(true).GetXAxis(Lines[0].XAxisIndex).Dims.UnitsPerPx * 6;
                var unitPerPixeY = this.scotChart.Plot.GetSettings(true).GetYAxis(Lines[0].YAxisIndex).Dims.UnitsPerPx * 6;
                if (Math.Abs(X - picked.X) < unitPerPixeX
                    && Math.Abs(Y - picked.Y) < unitPerPixeY)
                {
                    _selectedPoint = _markerPlots.IndexOf(picked);
                }
                else
                {
                    // A click away from the marker relocates it directly, using the mouse Y rather
                    // than a value from Calc.
                    picked.X = X;
                    picked.Y = Y;
                    Update.Invoke(_markerPlots.IndexOf(picked), Math.Pow(10, picked.X));
                }
            }
        }


        /// <summary>
        /// Returns the marker nearest in X, or null when the list is empty. With markers at X 1, 2
        /// and 3 and x = 2.4, the neighbours are 2 (0.4 away) and 3 (0.6 away), so 2 is returned.
        /// On a tie, the higher neighbour wins.
        /// </summary>
        private MarkerPlot? FindClosedPoint(double x)
        {
            var mayPos = _markerPlots.FirstOrDefault(m => m.X > x);
            var mayNeg = _markerPlots.LastOrDefault(m => m.X <= x);
            // When x lies below every marker, the first marker is nearest; the next check covers x
            // lying above every marker.
            if (mayNeg == null && mayPos != null)
            {
                return _markerPlots.First();
            }
            if (mayPos == null && mayNeg != null)
            {
                return _markerPlots.Last();
            }
            if (mayPos != null && mayNeg != null)
            {
                //比较在神码位置
                var deltaNeg = Math.Abs(x - mayNeg.X);
                var deltaPos = Math.Abs(x - mayPos.X);
                return deltaNeg < deltaPos ? mayNeg : mayPos;
            }

            return null;
        }

        protected override void ScotChart_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // Nothing is held when the click missed every marker or the button has been released.
            if (_selectedPoint < 0 || _selectedPoint > _markerPlots.Count - 1)
            {
                return;
            }
            var (X, Y) = scotChart.GetMouseCoordinates(0, Lines[0].YAxisIndex);
            // Converts the log-axis mouse X to the real value (X = 3 gives 1000), then Calc
            // supplies the matching Y.
            var x = Math.Pow(10, X);
            var y = Calc.Invoke(x);
            // Moves outside the range 10 to XLimit are dropped, and the marker stays at its last
            // position.
            if (x > XLimit || x < 10)
            {
                return;
            }
            _markerPlots[_selectedPoint].X = X;
            _markerPlots[_selectedPoint].Y = y;
            Update.Invoke(_selectedPoint, x);
        }

        public override void Clear(bool keepMeas = false)
        {
            // Markers are removed from the plot under _lock before the base class clears the rest.
            lock (_lock)
            {
                _markerPlots.ForEach(x => scotChart.Plot.Remove(x));
                _markerPlots.Clear();
            }
            base.Clear(keepMeas);
        }

        /// <summary>
        /// Here x is already in log units, unlike UpdatePoint. The marker shares the first line's Y
        /// axis, so Lines must not be empty.
        /// </summary>
        public void AddPoint(double x, double y, System.Drawing.Color color, string text)
        {
            var newpoint = scotChart.Plot.AddPoint(x, y, color, 10, ScottPlot.MarkerShape.filledCircle, text);
            newpoint.YAxisIndex = Lines[0].YAxisIndex;
            newpoint.Text = text;
            newpoint.TextFont.Color = color;
            _markerPlots.Add(newpoint);
        }

        /// <summary>
        /// Takes a real X value and stores its log10, so 100 becomes 2; out-of-range indices are
        /// ignored.
        /// </summary>
        public void UpdatePoint(int index, double x, double y)
        {
            if (index < 0 || index >= _markerPlots.Count)
            {
                return;
            }
            _markerPlots[index].X = Math.Log10(x);
            _markerPlots[index].Y = y;
        }

        /// <summary>
        /// Out-of-range indices are ignored.
        /// </summary>
        public void UpdateText(int index, string text)
        {
            if (index < 0 || index >= _markerPlots.Count)
            {
                return;
            }
            _markerPlots[index].Text = text;
        }
    }
}
