/*
 * A user control with no code of its own; everything it shows is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// VerLine.xaml 的交互逻辑
    /// </summary>
    public partial class VerLine : UserControl
    {
        public VerLine()
        {
            InitializeComponent();
        }
    }
}
