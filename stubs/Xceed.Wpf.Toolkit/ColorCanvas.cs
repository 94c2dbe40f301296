// Stand-in for Xceed.Wpf.Toolkit.ColorCanvas (package Extended.Wpf.Toolkit, not served):
// picks a colour with red, green, blue and alpha sliders and shows it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Offers only a preview strip and red, green, blue and alpha sliders, unlike Xceed's
    /// ColorCanvas, which also has a colour spectrum, a shading area and a hex text box.
    /// </summary>
    public class ColorCanvas : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(ColorCanvas),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorCanvas)d).OnSelectedColorChanged((Color?)e.OldValue, (Color?)e.NewValue)));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorCanvas));

        private readonly Slider[] _sliders = new Slider[4];
        private readonly Border _preview = new Border { Height = 24, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Margin = new Thickness(2) };
        private bool _updating;

        public ColorCanvas()
        {
            var panel = new StackPanel();
            panel.Children.Add(_preview);
            string[] names = { "R", "G", "B", "A" };
            for (int i = 0; i < 4; i++)
            {
                var row = new DockPanel { Margin = new Thickness(2) };
                var label = new TextBlock { Text = names[i], Width = 16, VerticalAlignment = VerticalAlignment.Center };
                DockPanel.SetDock(label, Dock.Left);
                row.Children.Add(label);
                var slider = new Slider { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1 };
                slider.ValueChanged += (s, e) =>
                {
                    if (_updating) return;
                    SelectedColor = Color.FromArgb((byte)_sliders[3].Value, (byte)_sliders[0].Value, (byte)_sliders[1].Value, (byte)_sliders[2].Value);
                };
                _sliders[i] = slider;
                row.Children.Add(slider);
                panel.Children.Add(row);
            }
            Content = panel;
            ShowColor(SelectedColor);
        }

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        private void OnSelectedColorChanged(Color? oldValue, Color? newValue)
        {
            ShowColor(newValue);
            RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>(oldValue, newValue, SelectedColorChangedEvent));
        }

        private void ShowColor(Color? color)
        {
            var c = color ?? Colors.Transparent;
            _updating = true;
            _sliders[0].Value = c.R;
            _sliders[1].Value = c.G;
            _sliders[2].Value = c.B;
            _sliders[3].Value = c.A;
            _updating = false;
            _preview.Background = new SolidColorBrush(c);
        }
    }
}
