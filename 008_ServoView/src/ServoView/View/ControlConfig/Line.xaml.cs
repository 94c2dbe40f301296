/*
 * A user control whose content comes entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ServoView.View.ControlConfig
{
    public partial class Line : UserControl
    {
        public Line()
        {
            InitializeComponent();
        }
    }
}
