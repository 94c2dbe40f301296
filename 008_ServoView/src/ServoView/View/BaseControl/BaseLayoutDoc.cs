using Xceed.Wpf.AvalonDock.Layout;

namespace ServoView.View
{
    /// <summary>
    /// A dock tab that knows the Group and SubTitle of the page it holds.
    /// </summary>
    public class BaseLayoutDoc : LayoutDocument
    {
        public string Group { get; set; }

        public string SubTitle { get; set; }

        public string DocName { get; set; }
    }
}
