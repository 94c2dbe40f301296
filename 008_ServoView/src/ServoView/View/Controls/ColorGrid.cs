/*
 * A user control that bundles a color picker, a display check box, an axis combo box and a scale
 * number box, and re-raises each control's change as a public event that carries the new value.
 * Its properties read and write the child controls directly, so no separate state is kept. A
 * programmatic set of Axis or IsCheck therefore goes through the same handlers as a user edit. The
 * scale value is reported only when its box loses focus. The two text labels are reloaded from
 * resources whenever the application language changes.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ServoView.View.Controls
{
    /// <summary>
    /// ColorGrid.xaml 的交互逻辑
    /// </summary>
    public partial class ColorGrid : UserControl
    {
        public EventHandler<ColorEventArgs> ColorChanged;
        public EventHandler<BoolEventArgs> CheckChanged;
        public EventHandler<IntEventArgs> AxisChanged;
        public EventHandler<IntEventArgs> ScaleChanged;

        /// <summary>
        /// Default for the Color dependency property: opaque blue (alpha 255, red 0, green 0, blue
        /// 255).
        /// </summary>
        static Color _defColor = Color.FromArgb(255, 0, 0, 255);

        public static readonly DependencyProperty ColorProperty =
                    DependencyProperty.Register(nameof(Color), typeof(Color), typeof(ColorGrid),
                    new PropertyMetadata(_defColor));

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            // The setter updates both the dependency property and the picker so the visible
            // selection matches. A WPF binding writes ColorProperty through SetValue and skips
            // this wrapper, so it does not move the picker.
            set
            {
                SetValue(ColorProperty, value);
                colorCanvas.SelectedColor = value;
            }
        }
        public bool IsCheck
        {
            // An indeterminate (null) check state reads as false, the same as unchecked.
            get { return checkDisplay.IsChecked == true; }
            set { checkDisplay.IsChecked = value; }
        }
        public int Axis
        {
            get { return cmbAxis.SelectedIndex; }
            set
            {
                // An index above 3 first appends Y5 to Y8, and the Contains check on "Y5" keeps
                // repeated calls from adding them twice. Indices up to 3 leave the list unchanged.
                if (value > 3)
                {
                    if (!cmbAxis.Items.Contains("Y5"))
                    {
                        cmbAxis.Items.Add("Y5");
                        cmbAxis.Items.Add("Y6");
                        cmbAxis.Items.Add("Y7");
                        cmbAxis.Items.Add("Y8");
                    }
                }
                // Changing SelectedIndex raises SelectionChanged, so setting Axis from code also
                // fires AxisChanged.
                cmbAxis.SelectedIndex = value;
            }
        }

        public int ScaleNumber
        {
            // An empty scale box yields 1 instead of null.
            get { return txtScale.Value ?? 1; }
            set { txtScale.Value = value; }
        }

        public bool ShowHeaderPanel
        {
            get { return sp1.Visibility == Visibility.Visible; }
            // Collapsed rather than Hidden, so the header panel gives up its layout space.
            set { sp1.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public ColorGrid()
        {
            InitializeComponent();
            colorCanvas.SelectedColorChanged += ColorCanvas_SelectedColorChanged;
            checkDisplay.Unchecked += CheckDisplay_CheckChanged;
            checkDisplay.Checked += CheckDisplay_CheckChanged;
            cmbAxis.SelectionChanged += CmbAxis_SelectionChanged;
            // Scale is reported on focus loss, not per keystroke, so ScaleChanged fires once per
            // edit even if the number did not change.
            txtScale.LostFocus += TxtScale_LostFocus;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void TxtScale_LostFocus(object sender, RoutedEventArgs e)
        {
            ScaleChanged?.Invoke(this, new IntEventArgs(ScaleNumber));
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            checkDisplay.Content = Servo.Resources.Properties.Resources.Display;
            lblScale.Content = Servo.Resources.Properties.Resources.Scale;
        }

        /// <summary>
        /// 坐标轴改变时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbAxis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AxisChanged?.Invoke(this, new IntEventArgs(cmbAxis.SelectedIndex));
        }

        private void CheckDisplay_CheckChanged(object sender, RoutedEventArgs e)
        {
            CheckChanged?.Invoke(this, new BoolEventArgs(checkDisplay.IsChecked == true));
        }
        private void ColorCanvas_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            // NewValue is nullable, so ColorChanged can carry no color when the picker's selection
            // is cleared.
            ColorChanged?.Invoke(this, new ColorEventArgs(e.NewValue));
        }
    }
}
