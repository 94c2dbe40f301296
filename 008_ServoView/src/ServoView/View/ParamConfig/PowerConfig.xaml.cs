namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// PowerConfig.xaml 的交互逻辑
    /// </summary>
    public partial class PowerConfig : BaseUserCtrl
    {
        /// <summary>
        /// This screen has no setup or teardown of its own beyond the designer-generated layout.
        /// </summary>
        public PowerConfig()
        {
            InitializeComponent();
        }
    }
}
