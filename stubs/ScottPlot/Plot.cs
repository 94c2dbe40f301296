// Stand-in for ScottPlot.Plot and ScottPlot.Settings (package ScottPlot 4, not served): holds the
// axes and plottables and renders them to a System.Drawing bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ScottPlot.Plottable;
using ScottPlot.Renderable;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ScottPlot.WPF")]

namespace ScottPlot
{
    public class FigureBackground
    {
        public Color Color { get; set; } = Color.White;
    }

    public class Settings
    {
        public int Width { get; set; } = 800;
        public int Height { get; set; } = 600;
        public FigureBackground FigureBackground { get; } = new FigureBackground();
        public FigureBackground DataBackground { get; } = new FigureBackground();
        public List<Axis> Axes { get; } = new List<Axis>();
        public List<IPlottable> Plottables { get; } = new List<IPlottable>();

        public List<Axis> VerticalAxes => Axes.Where(a => !a.IsHorizontal).ToList();

        public Axis GetXAxis(int axisIndex) => Axes.FirstOrDefault(a => a.IsHorizontal && a.AxisIndex == axisIndex);
        public Axis GetYAxis(int axisIndex) => Axes.FirstOrDefault(a => !a.IsHorizontal && a.AxisIndex == axisIndex);
    }

    public class Plot
    {
        private readonly Settings _settings = new Settings();
        private readonly object _sync = new object();

        public Plot(int width = 800, int height = 600)
        {
            _settings.Width = width;
            _settings.Height = height;
            _settings.Axes.Add(new Axis(0, Edge.Bottom));
            _settings.Axes.Add(new Axis(1, Edge.Top) { IsVisible = false });
            _settings.Axes.Add(new Axis(0, Edge.Left));
            _settings.Axes.Add(new Axis(1, Edge.Right) { IsVisible = false });
        }

        public Axis BottomAxis => _settings.GetXAxis(0);
        public Axis LeftAxis => _settings.GetYAxis(0);
        public Axis XAxis => BottomAxis;
        public Axis YAxis => LeftAxis;

        /// <summary>
        /// showWarning is ignored here, unlike ScottPlot 4, which writes a warning to the debug
        /// output when it is true.
        /// </summary>
        public Settings GetSettings(bool showWarning = true) => _settings;

        public IPlottable[] GetPlottables()
        {
            lock (_sync) return _settings.Plottables.ToArray();
        }

        public T Add<T>(T plottable) where T : IPlottable
        {
            lock (_sync) _settings.Plottables.Add(plottable);
            return plottable;
        }

        public void Remove(IPlottable plottable)
        {
            lock (_sync) _settings.Plottables.Remove(plottable);
        }

        public void Clear()
        {
            lock (_sync) _settings.Plottables.Clear();
        }

        public Axis AddAxis(Edge edge, int axisIndex)
        {
            var axis = new Axis(axisIndex, edge);
            _settings.Axes.Add(axis);
            return axis;
        }

        public void RemoveAxis(Axis axis) => _settings.Axes.Remove(axis);

        public DataLogger AddDataLogger(Color? color = null, double lineWidth = 1, string label = null)
        {
            return Add(new DataLogger { Color = color ?? Color.Blue, LineWidth = lineWidth, Label = label });
        }

        public HLine AddHorizontalLine(double y, Color? color = null, float width = 1, LineStyle style = LineStyle.Solid, string label = null)
        {
            return Add(new HLine { Y = y, Color = color ?? Color.Black, LineWidth = width, LineStyle = style, Label = label });
        }

        public VLine AddVerticalLine(double x, Color? color = null, float width = 1, LineStyle style = LineStyle.Solid, string label = null)
        {
            return Add(new VLine { X = x, Color = color ?? Color.Black, LineWidth = width, LineStyle = style, Label = label });
        }

        public Tooltip AddTooltip(string label, double x, double y)
        {
            return Add(new Tooltip { Label = label, X = x, Y = y });
        }

        public MarkerPlot AddPoint(double x, double y, Color? color = null, float size = 5, MarkerShape shape = MarkerShape.filledCircle, string label = null)
        {
            return Add(new MarkerPlot { X = x, Y = y, Color = color ?? Color.Black, MarkerSize = size, MarkerShape = shape, Label = label });
        }

        public void SetAxisLimits(double? xMin = null, double? xMax = null, double? yMin = null, double? yMax = null, int xAxisIndex = 0, int yAxisIndex = 0)
        {
            _settings.GetXAxis(xAxisIndex)?.Dims.SetAxis(xMin, xMax);
            _settings.GetYAxis(yAxisIndex)?.Dims.SetAxis(yMin, yMax);
        }

        public void AxisAutoX(double margin = .05, int xAxisIndex = 0)
        {
            var axis = _settings.GetXAxis(xAxisIndex);
            if (axis != null) AutoAxis(axis, margin);
        }

        public void AxisAutoY(double margin = .1, int yAxisIndex = 0)
        {
            var axis = _settings.GetYAxis(yAxisIndex);
            if (axis != null) AutoAxis(axis, margin);
        }

        private void AutoAxis(Axis axis, double margin)
        {
            double min = double.PositiveInfinity, max = double.NegativeInfinity;
            foreach (var p in GetPlottables())
            {
                if (!p.IsVisible) continue;
                if ((axis.IsHorizontal ? p.XAxisIndex : p.YAxisIndex) != axis.AxisIndex) continue;
                var (xMin, xMax, yMin, yMax) = p.GetAxisLimits();
                double lo = axis.IsHorizontal ? xMin : yMin, hi = axis.IsHorizontal ? xMax : yMax;
                if (!double.IsNaN(lo)) min = Math.Min(min, lo);
                if (!double.IsNaN(hi)) max = Math.Max(max, hi);
            }
            if (double.IsInfinity(min) || double.IsInfinity(max))
                return;
            double pad = (max - min) * margin / 2;
            axis.Dims.SetAxis(min - pad, max + pad);
        }

        /// <summary>Axis units of a pixel position of the last render.</summary>
        public (double x, double y) GetCoordinate(float xPixel, float yPixel, int xAxisIndex = 0, int yAxisIndex = 0)
        {
            var xa = _settings.GetXAxis(xAxisIndex) ?? BottomAxis;
            var ya = _settings.GetYAxis(yAxisIndex) ?? LeftAxis;
            return (xa.Dims.GetUnit(xPixel), ya.Dims.GetUnit(yPixel));
        }

        public Bitmap Render(bool lowQuality = false) => Render(_settings.Width, _settings.Height, lowQuality);

        public Bitmap Render(int width, int height, bool lowQuality = false)
        {
            width = Math.Max(width, 10);
            height = Math.Max(height, 10);
            _settings.Width = width;
            _settings.Height = height;
            var bmp = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = lowQuality ? System.Drawing.Drawing2D.SmoothingMode.None : System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                Render(g, width, height);
            }
            return bmp;
        }

        private void Render(Graphics g, int width, int height)
        {
            var s = _settings;
            var axes = s.Axes.ToArray();
            var plottables = GetPlottables();
            foreach (var axis in axes.Where(a => !a.Dims.HasBeenSet))
                AutoAxis(axis, axis.IsHorizontal ? .05 : .1);

            float Band(Edge e) => axes.Where(a => a.Edge == e).Sum(a => a.PixelSize);
            float left = Math.Max(Band(Edge.Left), 10), right = Math.Max(Band(Edge.Right), 15);
            float top = Math.Max(Band(Edge.Top), 10), bottom = Math.Max(Band(Edge.Bottom), 10);
            var data = new RectangleF(left, top, Math.Max(width - left - right, 1), Math.Max(height - top - bottom, 1));
            foreach (var axis in axes)
            {
                axis.Dims.DataOffsetPx = axis.IsHorizontal ? data.Left : data.Top;
                axis.Dims.DataSizePx = axis.IsHorizontal ? data.Width : data.Height;
            }

            g.Clear(s.FigureBackground.Color);
            using (var back = new SolidBrush(s.DataBackground.Color))
                g.FillRectangle(back, data);

            foreach (var axis in axes)
                axis.RenderGrid(g, data);

            using var font = new Font(SystemFonts.DefaultFont.FontFamily, 9);
            foreach (Edge edge in Enum.GetValues(typeof(Edge)))
            {
                float offset = 0;
                foreach (var axis in axes.Where(a => a.Edge == edge && a.IsVisible))
                {
                    axis.Render(g, data, offset, font);
                    offset += axis.PixelSize;
                }
            }

            g.SetClip(data);
            foreach (var p in plottables)
            {
                if (!p.IsVisible) continue;
                var xa = s.GetXAxis(p.XAxisIndex) ?? BottomAxis;
                var ya = s.GetYAxis(p.YAxisIndex) ?? LeftAxis;
                p.Render(g, xa, ya, data);
            }
            g.ResetClip();
        }

        /// <summary>
        /// This stub returns nothing and writes any extension other than jpg, jpeg or bmp as PNG,
        /// unlike ScottPlot 4, whose SaveFig returns the full path it saved to.
        /// </summary>
        public void SaveFig(string filePath)
        {
            using var bmp = Render();
            var ext = System.IO.Path.GetExtension(filePath).ToLowerInvariant();
            var format = ext == ".jpg" || ext == ".jpeg" ? System.Drawing.Imaging.ImageFormat.Jpeg
                : ext == ".bmp" ? System.Drawing.Imaging.ImageFormat.Bmp
                : System.Drawing.Imaging.ImageFormat.Png;
            bmp.Save(filePath, format);
        }
    }
}
