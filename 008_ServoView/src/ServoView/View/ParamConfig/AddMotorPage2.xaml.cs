/*
 * Second add-motor page, whose toggle button shows or hides the list view.
 */
using System.Windows;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// AddMotorPage2.xaml 的交互逻辑
    /// </summary>
    public partial class AddMotorPage2 : BaseUserCtrl
    {
        public AddMotorPage2()
        {
            InitializeComponent();
        }

        private void tg1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var toggleBtn = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (toggleBtn != null)
            {
                // The list is shown only when the button is explicitly checked; unchecked or
                // indeterminate (null) collapses it.
                listView.Visibility = toggleBtn.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
