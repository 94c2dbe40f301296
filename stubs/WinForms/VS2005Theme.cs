// Stand-in for the DockPanelSuite theme package (ThemeVS2005), which NuGet does not serve.
// DockPanelSuite 3.1.1 refuses to show a DockContent while DockPanel.Theme is its built-in
// placeholder theme; this theme takes the placeholder's working parts (its pane strip,
// caption, auto-hide, splitter, indicator and outline factories and its services) and the
// skin the form's designer builds.
namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2005Theme : ThemeBase
    {
        public VS2005Theme()
            : this(null)
        {
        }

        public VS2005Theme(DockPanelSkin skin)
        {
            ThemeBase builtIn;
            using (var panel = new DockPanel())
            {
                builtIn = panel.Theme;
            }
            Skin = skin ?? builtIn.Skin;
            ColorPalette = builtIn.ColorPalette;
            ImageService = builtIn.ImageService;
            PaintingService = builtIn.PaintingService;
            var from = builtIn.Extender;
            Extender.AutoHideStripFactory = from.AutoHideStripFactory;
            Extender.AutoHideWindowFactory = from.AutoHideWindowFactory;
            Extender.DockIndicatorFactory = from.DockIndicatorFactory;
            Extender.DockOutlineFactory = from.DockOutlineFactory;
            Extender.DockPaneCaptionFactory = from.DockPaneCaptionFactory;
            Extender.DockPaneFactory = from.DockPaneFactory;
            Extender.DockPaneSplitterControlFactory = from.DockPaneSplitterControlFactory;
            Extender.DockPaneStripFactory = from.DockPaneStripFactory;
            Extender.DockWindowFactory = from.DockWindowFactory;
            Extender.FloatWindowFactory = from.FloatWindowFactory;
            Extender.PaneIndicatorFactory = from.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = from.PanelIndicatorFactory;
            Extender.WindowSplitterControlFactory = from.WindowSplitterControlFactory;
        }
    }
}
