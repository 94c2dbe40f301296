// Stand-in for ScottPlot.Plottable.IPlottable (package ScottPlot 4, not served): something the plot
// draws on a pair of axes.
using System.Drawing;
using ScottPlot.Renderable;

namespace ScottPlot.Plottable
{
    public interface IPlottable
    {
        bool IsVisible { get; set; }
        int XAxisIndex { get; set; }
        int YAxisIndex { get; set; }

        /// <summary>Data limits (xMin, xMax, yMin, yMax); NaN where the plottable has none.</summary>
        (double xMin, double xMax, double yMin, double yMax) GetAxisLimits();

        void Render(Graphics g, Axis xAxis, Axis yAxis, RectangleF dataArea);
    }

    internal static class Draw
    {
        public static Pen Pen(Color color, float width, LineStyle style)
        {
            var pen = new Pen(color, width);
            if (style == LineStyle.Dash) pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            return pen;
        }
    }
}
