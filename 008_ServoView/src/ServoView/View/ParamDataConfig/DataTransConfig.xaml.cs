/*
 * Code-behind for a BaseUserCtrl-derived control whose constructor only loads the control's markup
 * through InitializeComponent.
 */
namespace ServoView.View.ParamDataConfig
{
    /// <summary>
    /// DataTransConfig.xaml 的交互逻辑
    /// </summary>
    public partial class DataTransConfig : BaseUserCtrl
    {
        public DataTransConfig()
        {
            InitializeComponent();
        }
    }
}
