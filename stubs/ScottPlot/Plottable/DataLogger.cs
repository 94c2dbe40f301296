// Stand-in for ScottPlot.Plottable.DataLogger (package ScottPlot 4, not served): a line that grows as
// points are added; with the Index and lookup members the product's charts use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ScottPlot.Renderable;

namespace ScottPlot.Plottable
{
    public class DataLogger : IPlottable
    {
        public List<Coordinate> Data { get; } = new List<Coordinate>();
        public bool IsVisible { get; set; } = true;
        public int XAxisIndex { get; set; }
        public int YAxisIndex { get; set; }
        public int Index { get; set; }
        public string Label { get; set; }
        public Color Color { get; set; } = Color.Blue;
        public double LineWidth { get; set; } = 1;
        public LineStyle LineStyle { get; set; } = LineStyle.Solid;
        public float MarkerSize { get; set; }

        public int Count => Data.Count;

        public void Add(double x, double y) => Data.Add(new Coordinate(x, y));

        public void Add(Coordinate coordinate) => Data.Add(coordinate);

        public void AddRange(IEnumerable<Coordinate> coordinates) => Data.AddRange(coordinates);

        public void Clear() => Data.Clear();

        /// <summary>(min, max) of the X values; (0, 0) when empty.</summary>
        public (double, double) GetXDataLimit()
        {
            if (Data.Count == 0) return (0, 0);
            var d = Data.ToArray();
            return (d.Min(c => c.X), d.Max(c => c.X));
        }

        /// <summary>The points at the X value nearest to x (several when X repeats); empty when there is no data.</summary>
        public List<Coordinate> GetClosedData(double x)
        {
            var d = Data.ToArray();
            if (d.Length == 0) return new List<Coordinate>();
            double best = d.Min(c => Math.Abs(c.X - x));
            return d.Where(c => Math.Abs(c.X - x) == best).ToList();
        }

        /// <summary>The point nearest to x; with interpolate, Y is interpolated between the two points around x.
        /// NaN coordinates when there is no data.</summary>
        public Coordinate GetClosedData(double x, bool interpolate)
        {
            var d = Data.ToArray();
            if (d.Length == 0) return new Coordinate(double.NaN, double.NaN);
            if (interpolate)
            {
                for (int i = 1; i < d.Length; i++)
                {
                    var a = d[i - 1];
                    var b = d[i];
                    if ((a.X <= x && x <= b.X) || (b.X <= x && x <= a.X))
                    {
                        if (a.X == b.X) return a;
                        return new Coordinate(x, a.Y + (b.Y - a.Y) * (x - a.X) / (b.X - a.X));
                    }
                }
            }
            return d.OrderBy(c => Math.Abs(c.X - x)).First();
        }

        public (double xMin, double xMax, double yMin, double yMax) GetAxisLimits()
        {
            var d = Data.ToArray().Where(c => c.IsFinite()).ToArray();
            if (d.Length == 0) return (double.NaN, double.NaN, double.NaN, double.NaN);
            return (d.Min(c => c.X), d.Max(c => c.X), d.Min(c => c.Y), d.Max(c => c.Y));
        }

        public void Render(Graphics g, Axis xAxis, Axis yAxis, RectangleF dataArea)
        {
            var d = Data.ToArray();
            if (d.Length == 0) return;
            var pts = new List<PointF>(d.Length);
            using var pen = Draw.Pen(Color, (float)LineWidth, LineStyle);
            foreach (var c in d)
            {
                if (!c.IsFinite())
                {
                    DrawRun(g, pen, pts);
                    pts.Clear();
                    continue;
                }
                pts.Add(new PointF(Clamp(xAxis.Dims.GetPixel(c.X)), Clamp(yAxis.Dims.GetPixel(c.Y))));
            }
            DrawRun(g, pen, pts);
            if (MarkerSize > 0)
            {
                using var brush = new SolidBrush(Color);
                foreach (var c in d.Where(c => c.IsFinite()))
                    g.FillEllipse(brush, xAxis.Dims.GetPixel(c.X) - MarkerSize / 2, yAxis.Dims.GetPixel(c.Y) - MarkerSize / 2, MarkerSize, MarkerSize);
            }
        }

        private static float Clamp(float v) => Math.Max(-1e6f, Math.Min(1e6f, v));

        private static void DrawRun(Graphics g, Pen pen, List<PointF> pts)
        {
            if (pts.Count > 1)
                g.DrawLines(pen, pts.ToArray());
        }
    }
}
