// WPF does not run here. The tests take this PresentationCore so that view models holding a
// Visibility, a Color or a SolidColorBrush (a scope line's colour, the alarm page's brushes) load.
// It holds only those members.
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public sealed class SolidColorBrush
    {
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get; set; }
    }
}
