/*
 * Window that loads its XAML layout and binds it to its own new FastWriteViewModel each time one
 * is created.
 */
using Servo.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ToolViews
{
    /// <summary>
    /// FastWrite.xaml 的交互逻辑
    /// </summary>
    public partial class FastWrite : Window
    {
        public FastWrite()
        {
            InitializeComponent();
            DataContext = new FastWriteViewModel();
        }
    }
}
