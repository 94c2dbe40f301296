// Stand-in for ScottPlot.Plottable.Tooltip (package ScottPlot 4, not served): a label in a box with
// an arrow pointing at a point; with the LineName and Index the product's charts keep on it.
using System.Drawing;
using ScottPlot.Renderable;

namespace ScottPlot.Plottable
{
    public class Tooltip : IPlottable
    {
        public bool IsVisible { get; set; } = true;
        public int XAxisIndex { get; set; }
        public int YAxisIndex { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string Label { get; set; }
        public string LineName { get; set; }
        public int Index { get; set; }
        public Drawing.Font Font { get; } = new Drawing.Font();

        public (double xMin, double xMax, double yMin, double yMax) GetAxisLimits() => (X, X, Y, Y);

        public void Render(Graphics g, Axis xAxis, Axis yAxis, RectangleF dataArea)
        {
            if (string.IsNullOrEmpty(Label)) return;
            float x = xAxis.Dims.GetPixel(X), y = yAxis.Dims.GetPixel(Y);
            if (x < dataArea.Left || x > dataArea.Right || y < dataArea.Top || y > dataArea.Bottom) return;
            using var font = new System.Drawing.Font(Font.Name, Font.Size);
            var size = g.MeasureString(Label, font);
            float bx = x + 12, by = y - size.Height / 2;
            if (bx + size.Width + 6 > dataArea.Right) bx = x - 12 - size.Width - 6;
            var box = new RectangleF(bx, by, size.Width + 6, size.Height + 4);
            // Fill and border are fixed to white and dark gray here. ScottPlot 4's Tooltip takes
            // them from its FillColor and BorderColor properties, which this stub lacks.
            using var fill = new SolidBrush(Color.White);
            using var border = new Pen(Color.DarkGray);
            using var text = new SolidBrush(Font.Color);
            g.FillRectangle(fill, box);
            g.DrawRectangle(border, box.X, box.Y, box.Width, box.Height);
            g.DrawLine(border, x, y, bx < x ? box.Right : box.Left, y);
            g.DrawString(Label, font, text, box.X + 3, box.Y + 2);
        }
    }
}
