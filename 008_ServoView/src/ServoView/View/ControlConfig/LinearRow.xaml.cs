/*
 * A user control with no code of its own; everything it shows is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// LineArrow.xaml 的交互逻辑
    /// </summary>
    public partial class LineArrow : UserControl
    {
        public LineArrow()
        {
            InitializeComponent();
        }
    }
}
