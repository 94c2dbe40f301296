// Stand-in for ScottPlot.Plottable.HLine / VLine (package ScottPlot 4, not served): a horizontal or
// vertical line across the data area at one position, optionally dragged with the mouse.
using System;
using System.Drawing;
using ScottPlot.Renderable;

namespace ScottPlot.Plottable
{
    public abstract class AxisLine : IPlottable
    {
        public bool IsVisible { get; set; } = true;
        public int XAxisIndex { get; set; }
        public int YAxisIndex { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float LineWidth { get; set; } = 1;
        public LineStyle LineStyle { get; set; } = LineStyle.Solid;
        public string Label { get; set; }
        public bool DragEnabled { get; set; }
        public bool PositionLabel { get; set; }

        /// <summary>Raised while the line is dragged.</summary>
        public event EventHandler Dragged;

        internal abstract bool IsHorizontal { get; }
        internal abstract double Position { get; set; }

        /// <summary>
        /// DragTo here always moves the line and raises Dragged, even when DragEnabled is false,
        /// and it has no drag limits. In ScottPlot 4, the line's DragTo does nothing while dragging
        /// is disabled and clamps the position to DragLimitMin and DragLimitMax.
        /// </summary>
        internal void DragTo(double position)
        {
            Position = position;
            Dragged?.Invoke(this, EventArgs.Empty);
        }

        public (double xMin, double xMax, double yMin, double yMax) GetAxisLimits()
        {
            return IsHorizontal ? (double.NaN, double.NaN, Position, Position) : (Position, Position, double.NaN, double.NaN);
        }

        public void Render(Graphics g, Axis xAxis, Axis yAxis, RectangleF dataArea)
        {
            using var pen = Draw.Pen(Color, LineWidth, LineStyle);
            using var brush = new SolidBrush(Color);
            if (IsHorizontal)
            {
                float y = yAxis.Dims.GetPixel(Position);
                if (y < dataArea.Top || y > dataArea.Bottom) return;
                g.DrawLine(pen, dataArea.Left, y, dataArea.Right, y);
                if (PositionLabel)
                    g.DrawString(Position.ToString("G5"), SystemFonts.DefaultFont, brush, dataArea.Left + 2, y - 14);
            }
            else
            {
                float x = xAxis.Dims.GetPixel(Position);
                if (x < dataArea.Left || x > dataArea.Right) return;
                g.DrawLine(pen, x, dataArea.Top, x, dataArea.Bottom);
                if (PositionLabel)
                    g.DrawString(Position.ToString("G5"), SystemFonts.DefaultFont, brush, x + 2, dataArea.Top + 2);
            }
        }
    }

    public class HLine : AxisLine
    {
        public double Y { get; set; }
        internal override bool IsHorizontal => true;
        internal override double Position { get => Y; set => Y = value; }
    }

    public class VLine : AxisLine
    {
        public double X { get; set; }
        internal override bool IsHorizontal => false;
        internal override double Position { get => X; set => X = value; }
    }
}
