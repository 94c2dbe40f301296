// Stand-in for ScottPlot.Plottable.MarkerPlot (package ScottPlot 4, not served): one marker with an
// optional text beside it.
using System.Drawing;
using ScottPlot.Renderable;

namespace ScottPlot.Plottable
{
    public class MarkerPlot : IPlottable
    {
        public bool IsVisible { get; set; } = true;
        public int XAxisIndex { get; set; }
        public int YAxisIndex { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float MarkerSize { get; set; } = 5;
        public MarkerShape MarkerShape { get; set; } = MarkerShape.filledCircle;
        public string Label { get; set; }
        public string Text { get; set; }
        public Drawing.Font TextFont { get; } = new Drawing.Font();

        public (double xMin, double xMax, double yMin, double yMax) GetAxisLimits() => (X, X, Y, Y);

        public void Render(Graphics g, Axis xAxis, Axis yAxis, RectangleF dataArea)
        {
            float x = xAxis.Dims.GetPixel(X), y = yAxis.Dims.GetPixel(Y);
            // Only filledCircle is drawn here, so any other MarkerShape draws no marker and leaves
            // only the text. ScottPlot 4's MarkerPlot draws every MarkerShape.
            if (MarkerShape == MarkerShape.filledCircle)
            {
                using var brush = new SolidBrush(Color);
                g.FillEllipse(brush, x - MarkerSize / 2, y - MarkerSize / 2, MarkerSize, MarkerSize);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                using var font = new System.Drawing.Font(TextFont.Name, TextFont.Size);
                using var textBrush = new SolidBrush(TextFont.Color);
                g.DrawString(Text, font, textBrush, x + MarkerSize / 2 + 2, y - font.Height - 2);
            }
        }
    }
}
