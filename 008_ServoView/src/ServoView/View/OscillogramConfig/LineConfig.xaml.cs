/*
 * User control for one line's display settings, exposing a bindable Color dependency property that
 * defaults to opaque blue. The overload taking a LineConfigViewModel uses it as DataContext.
 */
using Servo.BaseTool;
using ServoView.ViewModel.OscillogramConfig;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// LineConfig.xaml 的交互逻辑
    /// </summary>
    public partial class LineConfig : UserControl
    {
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Must stay above ColorProperty because static initializers run in text order. Below it,
        /// the registered default would be transparent black.
        /// </summary>
        private static Color _defColor = Color.FromArgb(255, 0, 0, 255);

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(LineConfig), new PropertyMetadata(_defColor));

        public LineConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, System.EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded and the language hook set
        /// before DataContext is assigned.
        /// </summary>
        public LineConfig(LineConfigViewModel config):this()
        {
            DataContext = config;
        }

        private void InitText()
        {
            
        }

        /// <summary>
        /// Marking the request handled stops it bubbling to an enclosing scroll container, so
        /// focusing the combo box does not scroll the view.
        /// </summary>
        private void ComboBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
