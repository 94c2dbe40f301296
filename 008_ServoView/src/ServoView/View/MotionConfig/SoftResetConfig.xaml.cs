/*
 * Code-behind for the soft reset view; it only builds its XAML-defined content in the constructor.
 */
using ServoView.ViewModel.MotionConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// SoftResetConfig.xaml 的交互逻辑
    /// </summary>
    public partial class SoftResetConfig : BaseUserCtrl
    {
        public SoftResetConfig()
        {
            InitializeComponent();

        }
    }
}
