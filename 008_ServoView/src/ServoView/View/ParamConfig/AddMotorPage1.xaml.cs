/*
 * Lets the keyboard step through the page's text boxes. On every load, each TextBox under the page
 * is collected depth-first and given its list position as its TabIndex. Tab, Down and Up pressed
 * in the list view move focus along that list and select the list view row with the same index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// AddMotorPage1.xaml 的交互逻辑
    /// </summary>
    public partial class AddMotorPage1 : BaseUserCtrl
    {
        List<TextBox> _texts = new List<TextBox>();
        public AddMotorPage1()
        {
            InitializeComponent();
            listView.PreviewKeyDown += ListView_PreviewKeyDown;
            Loaded += AddMotorPage1_Initialized;
        }

        private void AddMotorPage1_Initialized(object sender, System.EventArgs e)
        {
            _texts.Clear();
            _texts = FindAllTextBoxes(this).ToList();
            int idx = 0;
            _texts.ForEach(x => x.TabIndex = idx ++);
        }

        private void ListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.Up || e.Key == Key.Down)
            {
                // FindIndex gives -1 when no box is active, so Down or Tab then moves to the first
                // box.
                var r = _texts.FindIndex(x => x.IsSelectionActive);

                if (e.Key == Key.Down || e.Key == Key.Tab)
                {
                    r++;
                }
                else
                {
                    r--;
                }
                // Moving up from the first box stays there: with 5 boxes, index 0 becomes -1 and
                // is clamped to 0. Moving down from index 4 gives 5, and 5 % 5 wraps back to 0.
                if (r < 0)
                {
                    r = 0;
                }
                r %= _texts.Count;
                _texts[r].Focus();
                listView.SelectedIndex = r;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Yields each parent before its children, and still searches the template children inside
        /// a TextBox it has already yielded.
        /// </summary>
        public static IEnumerable<TextBox> FindAllTextBoxes(DependencyObject obj)
        {
            if (obj == null) yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is TextBox)
                    yield return (TextBox)child;

                foreach (TextBox childOfChild in FindAllTextBoxes(child))
                    yield return childOfChild;
            }
        }
    }
}
