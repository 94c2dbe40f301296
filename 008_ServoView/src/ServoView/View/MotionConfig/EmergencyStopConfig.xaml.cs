/*
 * Code-behind for the emergency stop view; its constructor only builds the XAML-defined content
 * and it adds no logic.
 */
using ServoView.ViewModel.MotionConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// EmergencyStopConfig.xaml 的交互逻辑
    /// </summary>
    public partial class EmergencyStopConfig : BaseUserCtrl
    {
        public EmergencyStopConfig()
        {
            InitializeComponent();
            
        }

    }
}
