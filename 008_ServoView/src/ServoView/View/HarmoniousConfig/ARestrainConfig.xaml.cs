/*
 * Code-behind for a user control that only loads its XAML layout and adds no logic.
 */
using Servo.BaseTool;
using System.Reflection.Emit;
using System.Windows;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// ARestrainConfig.xaml 的交互逻辑
    /// </summary>
    public partial class ARestrainConfig : BaseUserCtrl
    {
        public ARestrainConfig()
        {
            InitializeComponent();
        }
    }
}
