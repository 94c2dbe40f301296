/*
 * Loads the XAML-defined content of this vibration monitoring control and adds no code-behind
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// 振动监测配置
    /// </summary>
    public partial class VibrationMonitorConfig : BaseUserCtrl
    {
        public VibrationMonitorConfig()
        {
            InitializeComponent();
        }
    }
}
