/*
 * Code-behind that only loads its XAML; it has no logic of its own.
 */
namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// OneKeySetConfig.xaml 的交互逻辑
    /// </summary>
    public partial class OneKeySetConfig : BaseUserCtrl
    {
        public OneKeySetConfig()
        {
            InitializeComponent();
        }
    }
}
