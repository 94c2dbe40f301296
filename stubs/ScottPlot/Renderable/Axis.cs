// Stand-in for ScottPlot.Renderable.Axis (package ScottPlot 4, not served): one axis with its
// limits, ticks, grid and label, drawn with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ScottPlot.Renderable
{
    public enum Edge
    {
        Left,
        Right,
        Bottom,
        Top,
    }

    public class AxisDimensions
    {
        public double Min { get; private set; } = -10;
        public double Max { get; private set; } = 10;
        public bool HasBeenSet { get; private set; }

        /// <summary>Length of the data area along this axis, in pixels.</summary>
        public float DataSizePx { get; internal set; } = 1;
        public float DataOffsetPx { get; internal set; }
        public bool IsInverted { get; internal set; }

        public double Span => Max - Min;
        public double PxPerUnit => DataSizePx / Span;
        public double UnitsPerPx => Span / DataSizePx;

        public void SetAxis(double? min, double? max)
        {
            double lo = min ?? Min, hi = max ?? Max;
            if (double.IsNaN(lo) || double.IsNaN(hi) || double.IsInfinity(lo) || double.IsInfinity(hi))
                return;
            if (lo == hi)
            {
                lo -= 0.5;
                hi += 0.5;
            }
            Min = Math.Min(lo, hi);
            Max = Math.Max(lo, hi);
            HasBeenSet = true;
        }

        public float GetPixel(double unit)
        {
            double px = (unit - Min) * PxPerUnit;
            return (float)(IsInverted ? DataOffsetPx + DataSizePx - px : DataOffsetPx + px);
        }

        public double GetUnit(float pixel)
        {
            double px = IsInverted ? DataOffsetPx + DataSizePx - pixel : pixel - DataOffsetPx;
            return Min + px * UnitsPerPx;
        }
    }

    public class AxisTicks
    {
        public bool MajorGridVisible { get; set; }
        public bool MinorGridVisible { get; set; }
        public Color MajorGridColor { get; set; } = Color.FromArgb(30, Color.Black);
        public Color MinorGridColor { get; set; } = Color.FromArgb(15, Color.Black);
        public Color Color { get; set; } = Color.Black;
        public Func<double, string> LabelFormatter { get; set; }
        internal double[] ManualPositions;
        internal string[] ManualLabels;
    }

    public class Axis
    {
        private string _label;

        public Axis(int axisIndex, Edge edge)
        {
            AxisIndex = axisIndex;
            Edge = edge;
            Dims.IsInverted = !IsHorizontal;
        }

        public int AxisIndex { get; }
        public Edge Edge { get; }
        public bool IsHorizontal => Edge == Edge.Bottom || Edge == Edge.Top;
        public bool IsVisible { get; set; } = true;
        public AxisDimensions Dims { get; } = new AxisDimensions();
        public AxisTicks AxisTicks { get; } = new AxisTicks();

        /// <summary>Space the axis takes beside the data area, in pixels.</summary>
        public float PixelSize => !IsVisible ? 0 : IsHorizontal ? (string.IsNullOrEmpty(_label) ? 22 : 40) : (string.IsNullOrEmpty(_label) ? 50 : 68);

        public void Label(string label) => _label = label;

        public void MajorGrid(bool? enable = null, Color? color = null)
        {
            if (enable.HasValue) AxisTicks.MajorGridVisible = enable.Value;
            if (color.HasValue) AxisTicks.MajorGridColor = color.Value;
        }

        public void MinorGrid(bool? enable = null, Color? color = null)
        {
            if (enable.HasValue) AxisTicks.MinorGridVisible = enable.Value;
            if (color.HasValue) AxisTicks.MinorGridColor = color.Value;
        }

        public void TickLabelFormat(Func<double, string> formatter) => AxisTicks.LabelFormatter = formatter;

        public void TickLabelStyle(Color? color = null)
        {
            if (color.HasValue) AxisTicks.Color = color.Value;
        }

        /// <summary>
        /// No length check here, unlike ScottPlot 4, which throws an ArgumentException when
        /// positions and labels differ in length. In this stub, GetTicks labels positions that have
        /// no label with p.ToString("G") and ignores extra labels.
        /// </summary>
        public void ManualTickPositions(double[] positions, string[] labels)
        {
            AxisTicks.ManualPositions = positions;
            AxisTicks.ManualLabels = labels;
        }

        public void AutomaticTickPositions()
        {
            AxisTicks.ManualPositions = null;
            AxisTicks.ManualLabels = null;
        }

        /// <summary>Major tick positions with their labels, and minor tick positions.</summary>
        internal (double[] major, string[] labels, double[] minor) GetTicks()
        {
            if (AxisTicks.ManualPositions != null)
            {
                var pos = AxisTicks.ManualPositions;
                var labels = pos.Select((p, i) => AxisTicks.ManualLabels != null && i < AxisTicks.ManualLabels.Length ? AxisTicks.ManualLabels[i] : p.ToString("G")).ToArray();
                return (pos, labels, new double[0]);
            }
            double span = Dims.Span;
            // The tick density comes only from pixel length: about one major tick per 80 px on a
            // horizontal axis or per 40 px on a vertical one, with the step rounded up to 1, 2, 5
            // or 10 times a power of ten. ScottPlot 4 instead sizes the spacing from measured tick
            // labels. For example, a 400 px horizontal axis over 0..10 targets 5 ticks, so raw is
            // 2, mag is 1 and the step is 2, giving ticks at 0, 2, 4, 6, 8 and 10.
            int target = Math.Max(2, (int)(Dims.DataSizePx / (IsHorizontal ? 80 : 40)));
            double raw = span / target;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = mag;
            foreach (double m in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                step = m * mag;
                if (step >= raw) break;
            }
            var major = new List<double>();
            var minor = new List<double>();
            double first = Math.Ceiling(Dims.Min / step) * step;
            for (double v = first; v <= Dims.Max + step * 1e-9 && major.Count < 1000; v += step)
                major.Add(Math.Abs(v) < step * 1e-9 ? 0 : v);
            double minorStep = step / 5;
            for (double v = Math.Ceiling(Dims.Min / minorStep) * minorStep; v <= Dims.Max && minor.Count < 5000; v += minorStep)
                minor.Add(v);
            var fmt = AxisTicks.LabelFormatter ?? (d => d.ToString("G5"));
            return (major.ToArray(), major.Select(fmt).ToArray(), minor.ToArray());
        }

        internal void RenderGrid(Graphics g, RectangleF data)
        {
            if (!IsVisible) return;
            var (major, _, minor) = GetTicks();
            if (AxisTicks.MinorGridVisible)
                DrawLines(g, data, minor, AxisTicks.MinorGridColor);
            if (AxisTicks.MajorGridVisible)
                DrawLines(g, data, major, AxisTicks.MajorGridColor);
        }

        private void DrawLines(Graphics g, RectangleF data, double[] positions, Color color)
        {
            using var pen = new Pen(color);
            foreach (var p in positions)
            {
                float px = Dims.GetPixel(p);
                if (IsHorizontal && px >= data.Left && px <= data.Right)
                    g.DrawLine(pen, px, data.Top, px, data.Bottom);
                else if (!IsHorizontal && px >= data.Top && px <= data.Bottom)
                    g.DrawLine(pen, data.Left, px, data.Right, px);
            }
        }

        /// <summary>Draws ticks, tick labels and the axis label in the band starting at offset from the data area.</summary>
        internal void Render(Graphics g, RectangleF data, float offset, Font font)
        {
            if (!IsVisible) return;
            var (major, labels, _) = GetTicks();
            using var pen = new Pen(AxisTicks.Color);
            using var brush = new SolidBrush(AxisTicks.Color);
            using var labelBrush = new SolidBrush(Color.Black);
            var center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            switch (Edge)
            {
                case Edge.Bottom:
                case Edge.Top:
                    {
                        bool bottom = Edge == Edge.Bottom;
                        float y = bottom ? data.Bottom + offset : data.Top - offset;
                        g.DrawLine(pen, data.Left, y, data.Right, y);
                        for (int i = 0; i < major.Length; i++)
                        {
                            float x = Dims.GetPixel(major[i]);
                            if (x < data.Left - 0.5f || x > data.Right + 0.5f) continue;
                            g.DrawLine(pen, x, y, x, bottom ? y + 4 : y - 4);
                            var s = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = bottom ? StringAlignment.Near : StringAlignment.Far };
                            g.DrawString(labels[i], font, brush, x, bottom ? y + 5 : y - 5, s);
                        }
                        if (!string.IsNullOrEmpty(_label))
                            g.DrawString(_label, font, labelBrush, data.Left + data.Width / 2, bottom ? y + 29 : y - 29, center);
                        break;
                    }
                default:
                    {
                        bool left = Edge == Edge.Left;
                        float x = left ? data.Left - offset : data.Right + offset;
                        g.DrawLine(pen, x, data.Top, x, data.Bottom);
                        for (int i = 0; i < major.Length; i++)
                        {
                            float y = Dims.GetPixel(major[i]);
                            if (y < data.Top - 0.5f || y > data.Bottom + 0.5f) continue;
                            g.DrawLine(pen, x, y, left ? x - 4 : x + 4, y);
                            var s = new StringFormat { Alignment = left ? StringAlignment.Far : StringAlignment.Near, LineAlignment = StringAlignment.Center };
                            g.DrawString(labels[i], font, brush, left ? x - 5 : x + 5, y, s);
                        }
                        if (!string.IsNullOrEmpty(_label))
                        {
                            var state = g.Save();
                            g.TranslateTransform(left ? x - 58 : x + 58, data.Top + data.Height / 2);
                            g.RotateTransform(left ? -90 : 90);
                            g.DrawString(_label, font, labelBrush, 0, 0, center);
                            g.Restore(state);
                        }
                        break;
                    }
            }
        }
    }
}
