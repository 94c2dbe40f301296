/*
 * A user control that only loads its XAML layout and adds no logic of its own.
 */
namespace ServoView
{
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// PulsePath.xaml 的交互逻辑
    /// </summary>
    public partial class PulsePath : UserControl
    {
        public PulsePath()
        {
            InitializeComponent();
        }
    }
}
