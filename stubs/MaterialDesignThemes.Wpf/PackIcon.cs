// Stand-in for MaterialDesignThemes.Wpf.PackIcon (package MaterialDesignThemes, not served):
// shows the icon of its Kind as a plain text glyph.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: XmlnsPrefix("http://materialdesigninxaml.net/winfx/xaml/themes", "materialDesign")]

namespace MaterialDesignThemes.Wpf
{
    public class PackIcon : ContentControl
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon), new PropertyMetadata(default(PackIconKind), (d, e) => ((PackIcon)d).Content = Glyph((PackIconKind)e.NewValue)));

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        public PackIcon()
        {
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            Content = Glyph(Kind);
        }

        /// <summary>
        /// This stub draws each kind as a text character, and a kind without a case here shows
        /// nothing, unlike MaterialDesignThemes, which draws each kind's vector path.
        /// </summary>
        private static string Glyph(PackIconKind kind)
        {
            switch (kind)
            {
                case PackIconKind.Adjust: return "◎";
                case PackIconKind.AreaChart: return "◭";
                case PackIconKind.CommonView: return "☰";
                case PackIconKind.Error: return "⚠";
                case PackIconKind.Gear: return "⚙";
                case PackIconKind.Harmonious: return "∿";
                case PackIconKind.Monitor: return "▭";
                case PackIconKind.Move: return "✥";
                case PackIconKind.NetworkUpload: return "⇪";
                case PackIconKind.Restore: return "↺";
                case PackIconKind.Wizard: return "✦";
                default: return "";
            }
        }
    }
}
