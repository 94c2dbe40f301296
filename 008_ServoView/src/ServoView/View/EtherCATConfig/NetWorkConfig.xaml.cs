/*
 * Loads the XAML-defined content of this BaseUserCtrl-derived control and adds no behaviour of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.EtherCATConfig
{
    /// <summary>
    /// 工控板通用配置
    /// </summary>
    public partial class NetWorkConfig : BaseUserCtrl
    {
        public NetWorkConfig()
        {
            InitializeComponent();
        }
    }
}
