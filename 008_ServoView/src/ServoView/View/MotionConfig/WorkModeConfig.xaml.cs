/*
 * Code-behind for the work mode view; its constructor only builds the XAML-defined content and it
 * adds no logic.
 */
using ServoView.ViewModel.MotionConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// WorkModeConfig.xaml 的交互逻辑
    /// </summary>
    public partial class WorkModeConfig : BaseUserCtrl
    {
        public WorkModeConfig()
        {
            InitializeComponent();
            
        }
    }
}
