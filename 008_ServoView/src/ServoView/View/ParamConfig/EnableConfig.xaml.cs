/*
 * Code-behind for a BaseUserCtrl view whose constructor does nothing beyond loading its
 * XAML-defined content.
 */
using Servo.BaseTool.Extended;
using Servo.ViewModel.ParamConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// EnableConfig.xaml 的交互逻辑
    /// </summary>
    public partial class EnableConfig : BaseUserCtrl
    {
        public EnableConfig()
        {
            InitializeComponent();
        }
    }
}
