/*
 * Loads the XAML-defined content of this resonance settings control, with no logic beyond the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// 共振抑制设置
    /// </summary>
    public partial class ResonateRestrainConfig : BaseUserCtrl
    {
        public ResonateRestrainConfig()
        {
            InitializeComponent();
        }
    }
}
