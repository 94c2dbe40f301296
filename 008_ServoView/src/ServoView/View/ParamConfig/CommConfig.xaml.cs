/*
 * Code-behind for a BaseUserCtrl view that only loads its XAML-defined content in the constructor.
 */
using Servo.BaseTool.Extended;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// CommConfig.xaml 的交互逻辑
    /// </summary>
    public partial class CommConfig : BaseUserCtrl
    {
        public CommConfig()
        {
            InitializeComponent();
        }
    }
}
