// Stand-in for MaterialDesignThemes.Wpf.PackIconKind (package MaterialDesignThemes, not served):
// only the icon kinds this product names.
namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Adjust,
        AreaChart,
        CommonView,
        Error,
        Gear,
        Harmonious,
        Monitor,
        Move,
        NetworkUpload,
        Restore,
        Wizard,
    }
}
