/*
 * A user control whose content comes entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ControlConfig
{
    public partial class Circle : UserControl
    {
        public Circle()
        {
            InitializeComponent();
        }
    }
}
