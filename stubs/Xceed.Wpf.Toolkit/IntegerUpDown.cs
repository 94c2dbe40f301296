// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (package Extended.Wpf.Toolkit, not served):
// a text box for a whole number with up and down buttons.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).ShowValue()));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public IntegerUpDown()
        {
            var up = new RepeatButton { Content = "▲", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            var down = new RepeatButton { Content = "▼", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            // Each click steps by exactly 1 with no bounds, unlike Xceed's IntegerUpDown, which
            // steps by its Increment and stops at Minimum and Maximum.
            up.Click += (s, e) => Value = (Value ?? 0) + 1;
            down.Click += (s, e) => Value = (Value ?? 0) - 1;
            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(_text);
            _text.LostKeyboardFocus += (s, e) => TakeText();
            _text.KeyDown += (s, e) => { if (e.Key == Key.Enter) TakeText(); };
            Content = panel;
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private void TakeText()
        {
            if (string.IsNullOrWhiteSpace(_text.Text))
                Value = null;
            else if (int.TryParse(_text.Text.Trim(), out int v))
                Value = v;
            else
                ShowValue();
        }

        private void ShowValue() => _text.Text = Value?.ToString() ?? "";
    }
}
