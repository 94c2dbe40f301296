// Stand-in for ScottPlot.WpfPlot (package ScottPlot.WPF 4, not served): shows the plot's bitmap in
// an Image and turns mouse input into pan, zoom, line dragging and the right-click menu.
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

        public Plot Plot { get; private set; }
        public Configuration Configuration { get; } = new Configuration();
        public ControlBackEnd Backend { get; } = new ControlBackEnd();

        /// <summary>Raised by a right click without drag; DefaultRightClickEvent shows the built-in menu.</summary>
        public event RoutedEventHandler RightClicked;

        /// <summary>Raised after the mouse changed the axis limits.</summary>
        public event EventHandler AxesChanged;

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
            RightClicked += DefaultRightClickEvent;
            Backend.CursorChanged += (s, e) => Cursor = ToWpfCursor(Backend.Cursor);
            SizeChanged += (s, e) => Refresh();
            Loaded += (s, e) => Refresh();
        }

        /// <summary>Shows another plot in this control.</summary>
        public void Reset(Plot plot)
        {
            Plot = plot;
            Refresh();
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

        public void DefaultRightClickEvent(object sender, RoutedEventArgs e)
        {
            var menu = new ContextMenu();
            var save = new MenuItem { Header = "Save Image" };
            save.Click += (o, a) => SaveAsImage();
            menu.Items.Add(save);
            var copy = new MenuItem { Header = "Copy Image" };
            copy.Click += (o, a) => { using var bmp = Plot.Render(); Clipboard.SetImage(BmpImageFromBmp(bmp)); };
            menu.Items.Add(copy);
            var auto = new MenuItem { Header = "Zoom to Fit Data" };
            auto.Click += (o, a) => { Plot.AxisAuto(); Refresh(); };
            menu.Items.Add(auto);
            var open = new MenuItem { Header = "Open in New Window" };
            open.Click += (o, a) => new WpfPlotViewer(Plot).Show();
            menu.Items.Add(open);
            menu.IsOpen = true;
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

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            _down = GetInputState(e);
            _downLimits = Plot.GetSettings(false).Axes.Select(a => (a.Dims.Min, a.Dims.Max)).ToArray();
            _dragLine = _down.LeftWasJustPressed ? HitLine(_down.X, _down.Y) : null;
            CaptureMouse();
            if (_down.MiddleWasJustPressed && Configuration.MiddleClickAutoAxis)
            {
                Plot.AxisAuto();
                Refresh();
                AxesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var input = GetInputState(e);
            if (_down == null)
            {
                Cursor = HitLine(input.X, input.Y) is AxisLine l ? (l is HLine ? Cursors.SizeNS : Cursors.SizeWE) : ToWpfCursor(Backend.Cursor);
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
            else if (input.RightWasJustPressed && Configuration.RightClickDragZoom)
            {
                for (int i = 0; i < axes.Count && i < _downLimits.Length; i++)
                {
                    var a = axes[i];
                    double px = a.IsHorizontal ? input.X - _down.X : _down.Y - input.Y;
                    double fraction = Math.Pow(10, px / 250);
                    double span = (_downLimits[i].Item2 - _downLimits[i].Item1) / fraction;
                    double center = (_downLimits[i].Item1 + _downLimits[i].Item2) / 2;
                    a.Dims.SetAxis(center - span / 2, center + span / 2);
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
            if (moved)
                AxesChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Configuration.ScrollWheelZoom) return;
            var input = GetInputState(e, e.Delta);
            double fraction = input.WheelScrolledUp ? 1 + Configuration.ScrollWheelZoomFraction : input.WheelScrolledDown ? 1 / (1 + Configuration.ScrollWheelZoomFraction) : 1;
            foreach (var a in Plot.GetSettings(false).Axes)
            {
                if (input.CtrlDown && a.IsHorizontal) continue;
                if (input.ShiftDown && !a.IsHorizontal) continue;
                a.Dims.Zoom(fraction, a.Dims.GetUnit(a.IsHorizontal ? input.X : input.Y));
            }
            Refresh(true);
            AxesChanged?.Invoke(this, EventArgs.Empty);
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

        private static System.Windows.Input.Cursor ToWpfCursor(Cursor cursor)
        {
            switch (cursor)
            {
                case ScottPlot.Cursor.Hand: return Cursors.Hand;
                case ScottPlot.Cursor.SizeAll: return Cursors.SizeAll;
                case ScottPlot.Cursor.SizeWE: return Cursors.SizeWE;
                case ScottPlot.Cursor.SizeNS: return Cursors.SizeNS;
                case ScottPlot.Cursor.Cross: return Cursors.Cross;
                default: return Cursors.Arrow;
            }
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
