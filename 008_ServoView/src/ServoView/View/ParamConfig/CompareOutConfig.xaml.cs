/*
 * Code-behind for a BaseUserCtrl view whose constructor does nothing beyond loading its
 * XAML-defined content.
 */
using Servo.BaseTool.Extended;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// CompareOutConfig.xaml 的交互逻辑
    /// </summary>
    public partial class CompareOutConfig : BaseUserCtrl
    {
        public CompareOutConfig()
        {
            InitializeComponent();
        }
    }
}
