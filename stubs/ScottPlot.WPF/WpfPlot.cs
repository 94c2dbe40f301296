// Stand-in for ScottPlot.WpfPlot (package ScottPlot.WPF 4, not served): shows the plot's bitmap in
// an Image and turns mouse input into pan, zoom to a rectangle, line dragging and the right-click event.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using ScottPlot.Control;
using ScottPlot.Plottable;
using ScottPlot.Renderable;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.scottplot.net/2008/xaml/presentation", "ScottPlot")]

namespace ScottPlot
{
    public class WpfPlot : UserControl
    {
        private readonly Image _image = new Image { Stretch = Stretch.Fill };
        private InputState _down;
        private (double, double)[] _downLimits;
        private AxisLine _dragLine;
        private System.Windows.Shapes.Rectangle _zoomRect = new System.Windows.Shapes.Rectangle { Stroke = Brushes.Gray, StrokeDashArray = new DoubleCollection { 2, 2 }, Visibility = Visibility.Collapsed, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, IsHitTestVisible = false };

        public Plot Plot { get; }
        public Configuration Configuration { get; } = new Configuration();
        public ControlBackEnd Backend { get; } = new ControlBackEnd();

        /// <summary>Raised by a right click without drag.</summary>
        public event RoutedEventHandler RightClicked;

        public WpfPlot() : this(new Plot())
        {
        }

        public WpfPlot(Plot plot)
        {
            Plot = plot;
            var grid = new Grid { Background = Brushes.Transparent, ClipToBounds = true };
            grid.Children.Add(_image);
            grid.Children.Add(_zoomRect);
            Content = grid;
            // The default handler attached here has an empty body, so a right click does nothing
            // until another handler is added, unlike ScottPlot 4, whose default handler opens a
            // context menu for copying and saving the image.
            RightClicked += DefaultRightClickEvent;
            Backend.CursorChanged += (s, e) => Cursor = Cursors.Arrow;
            SizeChanged += (s, e) => Refresh();
            Loaded += (s, e) => Refresh();
        }

        public void Refresh(bool lowQuality = false)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => Refresh(lowQuality)));
                return;
            }
            var source = PresentationSource.FromVisual(this);
            Configuration.DpiStretchRatio = (float)(source?.CompositionTarget?.TransformToDevice.M11 ?? 1);
            int w = (int)(ActualWidth * Configuration.DpiStretchRatio), h = (int)(ActualHeight * Configuration.DpiStretchRatio);
            if (w < 2 || h < 2) return;
            using var bmp = Plot.Render(w, h, lowQuality);
            var data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                _image.Source = BitmapSource.Create(bmp.Width, bmp.Height, 96 * Configuration.DpiStretchRatio, 96 * Configuration.DpiStretchRatio, PixelFormats.Bgra32, null, data.Scan0, data.Stride * bmp.Height, data.Stride);
            }
            finally
            {
                bmp.UnlockBits(data);
            }
        }

        protected static BitmapImage BmpImageFromBmp(System.Drawing.Bitmap bmp)
        {
            using var memory = new MemoryStream();
            bmp.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            memory.Position = 0;
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = memory;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }

        public void SaveAsImage()
        {
            var dlg = new SaveFileDialog { FileName = "ScottPlot.png", Filter = "PNG Files (*.png)|*.png;*.png|JPG Files (*.jpg, *.jpeg)|*.jpg;*.jpeg|BMP Files (*.bmp)|*.bmp;*.bmp|All files (*.*)|*.*" };
            if (dlg.ShowDialog() == true)
                Plot.SaveFig(dlg.FileName);
        }

        /// <summary>The built-in right-click handler; DefaultPlot, the product's plot, replaces it with its own menu.</summary>
        public void DefaultRightClickEvent(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>Axis units under the mouse.</summary>
        public (double x, double y) GetMouseCoordinates(int xAxisIndex = 0, int yAxisIndex = 0)
        {
            var p = Mouse.GetPosition(this);
            return Plot.GetCoordinate((float)p.X * Configuration.DpiStretchRatio, (float)p.Y * Configuration.DpiStretchRatio, xAxisIndex, yAxisIndex);
        }

        protected virtual InputState GetInputState(MouseEventArgs e, double? delta = null)
        {
            return new InputState
            {
                X = (float)e.GetPosition(this).X * Configuration.DpiStretchRatio,
                Y = (float)e.GetPosition(this).Y * Configuration.DpiStretchRatio,
                LeftWasJustPressed = e.LeftButton == MouseButtonState.Pressed,
                RightWasJustPressed = e.RightButton == MouseButtonState.Pressed,
                MiddleWasJustPressed = e.MiddleButton == MouseButtonState.Pressed,
                ShiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift),
                CtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl),
                AltDown = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt),
                WheelScrolledUp = delta > 0,
                WheelScrolledDown = delta < 0,
            };
        }

        /// <summary>
        /// In this stub only a left drag acts: it moves a line, draws a zoom rectangle or pans. The
        /// wheel, a right drag and the middle button do nothing, unlike ScottPlot 4, where the
        /// wheel and a right drag zoom and the middle button zooms to a region or fits the axes.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            _down = GetInputState(e);
            _downLimits = Plot.GetSettings(false).Axes.Select(a => (a.Dims.Min, a.Dims.Max)).ToArray();
            _dragLine = _down.LeftWasJustPressed ? HitLine(_down.X, _down.Y) : null;
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var input = GetInputState(e);
            if (_down == null)
            {
                Cursor = HitLine(input.X, input.Y) is AxisLine l ? (l is HLine ? Cursors.SizeNS : Cursors.SizeWE) : Cursors.Arrow;
                return;
            }
            var axes = Plot.GetSettings(false).Axes;
            if (_dragLine != null && input.LeftWasJustPressed)
            {
                var (x, y) = Plot.GetCoordinate(input.X, input.Y, _dragLine.XAxisIndex, _dragLine.YAxisIndex);
                _dragLine.DragTo(_dragLine is HLine ? y : x);
                Refresh(true);
                return;
            }
            if (input.LeftWasJustPressed && Configuration.LeftClickZoom)
            {
                float r = Configuration.DpiStretchRatio;
                _zoomRect.Margin = new Thickness(Math.Min(_down.X, input.X) / r, Math.Min(_down.Y, input.Y) / r, 0, 0);
                _zoomRect.Width = Math.Abs(input.X - _down.X) / r;
                _zoomRect.Height = Math.Abs(input.Y - _down.Y) / r;
                _zoomRect.Visibility = Visibility.Visible;
                return;
            }
            if (input.LeftWasJustPressed && Configuration.LeftClickDragPan)
            {
                for (int i = 0; i < axes.Count && i < _downLimits.Length; i++)
                {
                    var a = axes[i];
                    double units = a.IsHorizontal ? -(input.X - _down.X) * a.Dims.UnitsPerPx : (input.Y - _down.Y) * a.Dims.UnitsPerPx;
                    a.Dims.SetAxis(_downLimits[i].Item1 + units, _downLimits[i].Item2 + units);
                }
                Refresh(true);
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (_down == null) return;
            var down = _down;
            _down = null;
            ReleaseMouseCapture();
            var input = GetInputState(e);
            bool moved = Math.Abs(input.X - down.X) > 3 || Math.Abs(input.Y - down.Y) > 3;
            if (_zoomRect.Visibility == Visibility.Visible)
            {
                _zoomRect.Visibility = Visibility.Collapsed;
                if (moved)
                {
                    foreach (var a in Plot.GetSettings(false).Axes)
                    {
                        double u1 = a.Dims.GetUnit(a.IsHorizontal ? down.X : down.Y);
                        double u2 = a.Dims.GetUnit(a.IsHorizontal ? input.X : input.Y);
                        a.Dims.SetAxis(Math.Min(u1, u2), Math.Max(u1, u2));
                    }
                }
            }
            if (e.ChangedButton == MouseButton.Right && !moved)
                RightClicked?.Invoke(this, new RoutedEventArgs());
            _dragLine = null;
            Refresh();
        }

        private AxisLine HitLine(float x, float y)
        {
            var s = Plot.GetSettings(false);
            foreach (var line in Plot.GetPlottables().OfType<AxisLine>().Reverse())
            {
                if (!line.IsVisible || !line.DragEnabled) continue;
                var axis = line is HLine ? s.GetYAxis(line.YAxisIndex) : s.GetXAxis(line.XAxisIndex);
                if (axis == null) continue;
                float px = axis.Dims.GetPixel(line is HLine h ? h.Y : ((VLine)line).X);
                if (Math.Abs((line is HLine ? y : x) - px) <= 5 * Configuration.DpiStretchRatio)
                    return line;
            }
            return null;
        }
    }

    /// <summary>A window showing a plot.</summary>
    public class WpfPlotViewer : Window
    {
        public WpfPlotViewer(Plot plot, int windowWidth = 500, int windowHeight = 350, string windowTitle = "WpfPlot Viewer")
        {
            Width = windowWidth;
            Height = windowHeight;
            Title = windowTitle;
            Content = new WpfPlot(plot);
        }
    }
}
