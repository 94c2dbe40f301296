/*
 * A spectrum chart built on Chart. The constructor hides one button and turns off the minor grid.
 * SetTipByX keeps one tooltip per line in Tips, keyed by the line's Index. Each tooltip is created
 * the first time its line is seen and reused on later mouse moves. ResetXAxis replaces the bottom
 * axis ticks with ten evenly spaced manual positions worked out from the X range of all lines.
 */
using ScottPlot;
using ScottPlot.Plottable;
using Servo.BaseTool.Extended;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ServoView.View.Controls
{
    /// <summary>
    /// 拟合频谱图
    /// </summary>
    public class FittingChart : Chart
    {
        public FittingChart()
        {
            btn3.Visibility = Visibility.Collapsed;
            scotChart.ResetMinorGrid(false);
        }

        public void HideCursor()
        {
            btnCursor.Visibility = Visibility.Collapsed;
        }

        protected override void SetTipByX(double mouseCoordX)
        {
            // With no lines there is nothing to look up, and Tips is left as it is.
            if (Lines == null || Lines.Count == 0)
            {
                return;
            }

            foreach (DataLogger item in Lines)
            {
                List<Coordinate> points = item.GetClosedData(mouseCoordX);

                // The tooltip uses the line's own Y axis, so its marker sits on the same scale as
                // that line.
                if (!Tips.ContainsKey(item.Index))
                {
                    Tooltip tooltip = scotChart.Plot.AddTooltip("", 0, 0);
                    tooltip.XAxisIndex = 0;
                    tooltip.YAxisIndex = item.YAxisIndex;
                    Tips.Add(item.Index, tooltip);
                }

                if (!item.IsVisible)
                {
                    Tips[item.Index].IsVisible = false;
                }

                if (points.Count > 0)
                {
                    // Duplicate points are dropped and each Y gets its own row with up to six
                    // decimals. For example, Y values 1.5 and 2.25 give "Label:\tY=1.5\n\tY=2.25",
                    // and the tip is anchored at the first point.
                    var tipContent = item.Label + ":" + string.Join("\n", points.Distinct().Select(x => "\tY=" + x.Y.ToString("0.######")));
                    var tip = Tips[item.Index];
                    tip.LineName = item.Label;
                    tip.IsVisible = true;
                    tip.Label = tipContent;
                    tip.X = points[0].X;
                    tip.Y = points[0].Y;
                    tip.Index = item.Index;
                }
                else
                {
                    Tips[item.Index].IsVisible = false;
                }
            }
        }

        /// <summary>
        /// 重置X轴刻度
        /// </summary>
        public void ResetXAxis()
        {
            if (Lines == null || Lines.Count == 0)
            {
                return;
            }

            // The span runs from the smallest X start of any line to the largest X end of any
            // line.
            double min = Lines.Min(x => x.GetXDataLimit().Item1);
            double max = Lines.Max(x => x.GetXDataLimit().Item2);

            // The step is an eighth of the span, rounded by RoundToNearestPowerOfTen, and the top
            // tick is the rounded max plus one step.
            int step = NumberExtensions.RoundToNearestPowerOfTen((max - min) / 8);
            int top = NumberExtensions.RoundToNearestPowerOfTen(max) + step;

            double[] positions = new double[10];
            // positions[0] is the top and each later entry is one step lower. With step 100 and
            // top 1100, the ticks are 1100, 1000 and so on down to 200.
            for (int i = 9; i >= 0; i--)
            {
                positions[i] = top - step * i;
            }

            string[] labels = positions.Select(x => x.ToString("G")).ToArray();
            scotChart.Plot.BottomAxis.ManualTickPositions(positions, labels);
        }
    }
}
