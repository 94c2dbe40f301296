// Stand-in for ScottPlot.Drawing.Font (package ScottPlot 4, not served): name, size and colour of a
// plottable's text.
using System.Drawing;

namespace ScottPlot.Drawing
{
    public class Font
    {
        public string Name { get; set; } = SystemFonts.DefaultFont.Name;
        public float Size { get; set; } = 10;
        public Color Color { get; set; } = Color.Black;
    }
}
