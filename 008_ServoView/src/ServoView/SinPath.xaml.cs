/*
 * A user control whose code-behind only loads the XAML layout it declares.
 */
namespace ServoView
{
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// SinPath.xaml 的交互逻辑
    /// </summary>
    public partial class SinPath : UserControl
    {
        public SinPath()
        {
            InitializeComponent();
        }
    }
}
