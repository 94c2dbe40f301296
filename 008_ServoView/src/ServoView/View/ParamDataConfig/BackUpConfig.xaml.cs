/*
 * Code-behind for a BaseUserCtrl-derived control whose constructor only loads the control's markup
 * through InitializeComponent.
 */
namespace ServoView.View.ParamDataConfig
{
    /// <summary>
    /// BackUpConfig.xaml 的交互逻辑
    /// </summary>
    public partial class BackUpConfig : BaseUserCtrl
    {
        public BackUpConfig()
        {
            InitializeComponent();
        }
    }
}
