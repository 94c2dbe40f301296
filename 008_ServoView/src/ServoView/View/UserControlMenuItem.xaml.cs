/*
 * Builds one entry of the side menu from an ItemMenu and uses that ItemMenu as its DataContext.
 * The entry shows an expander when the menu has sub-items and a single list entry otherwise.
 * InternalInit hides the sub-items that the motor type or the authority level rules out. A click
 * on an entry's Border asks the centre document to switch to that SubItem's screen, and SetIndex
 * selects an entry by position. ResourceTextConverter turns resource names into display text.
 */
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using Servo.Project;
using Servo.ViewModel;
using ServoView.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View
{
    /// <summary>
    /// UserControlMenuItem.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlMenuItem : UserControl
    {
        public UserControlMenuItem(ItemMenu itemMenu)
        {
            InitializeComponent();
            // Only one of the two presentations is visible: the expander when the menu has
            // sub-items, the single list item when it has none.
            this.ExpanderMenu.Visibility = itemMenu.HasItems ? Visibility.Visible : Visibility.Collapsed;
            this.ListViewItemMenu.Visibility = itemMenu.HasItems?Visibility.Collapsed:Visibility.Visible;
            this.DataContext = itemMenu;
            // -1 starts the list with no entry selected.
            this.ListViewMenu.SelectedIndex = -1;
            ListViewMenu.PreviewMouseWheel += ListViewMenu_PreviewMouseWheel;
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        internal void InternalInit(bool isLine,Servo.BaseTool.Enum.AuthorityType level)
        {
            if (this.DataContext is ItemMenu moudle)
            {
                foreach (SubItem subItem in moudle.Items)
                {
                    // A sub-item is hidden when it is marked IsLine and isLine is false, or when
                    // level.Contains rejects its MenuLevel. For example, IsLine true with isLine
                    // false hides it whatever the level.
                    bool flag = (subItem.IsLine && !isLine) || (!level.Contains(subItem.MenuLevel));
                    if (flag)
                    {
                        subItem.IsShow = Visibility.Collapsed;

                    }
                    else
                    {
                        subItem.IsShow = Visibility.Visible;

                    }
                }
            }
        }
        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {

        }

        private void ListViewMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel delta and source into a new MouseWheel event and raises it on the
            // list, so the wheel input also travels up the tree as the bubbling event.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = e.Source
            };
            ListViewMenu.RaiseEvent(eventArg);
        }

        private void TEXT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (sender is Border border)
                {
                    if (border.DataContext is SubItem item)
                    {
                        if (item is not null)
                        {
                            // CenterDoc may be null, and then the click does nothing; the second
                            // argument is passed as true.
                            ViewHelper.CenterDoc?.SwitchScreen(item, true);
                        }
                    }
                }
            }
        }



        public  void SetIndex(int index)
        {
            // Negative or too-large indices are ignored and leave the selection unchanged; on an
            // empty list every index is ignored.
            if (index < 0 || index >= ListViewMenu.Items.Count)
                return;
            ListViewMenu.SelectedIndex = index;
        }
    }

    
    /// <summary>
    /// Menu headers and entry names are resource names; they show as that resource's text in the
    /// current culture (re-read when ItemMenu raises Header/Items on a language change).
    /// </summary>
    public class ResourceTextConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A ConverterParameter names the text itself (TopMenu); a resource name not in
            // Resources is a language-pack text.
            var key = parameter as string ?? value as string;
            // A ConverterParameter wins over the bound value. The Resources table in its own
            // Culture is tried before LanguageManager. A null key returns the value unchanged, so
            // a non-string value with no parameter passes through.
            return key == null ? value : Servo.Resources.Properties.Resources.ResourceManager.GetString(key, Servo.Resources.Properties.Resources.Culture) ?? LanguageManager.Instance.GetResoucesString(key);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Display text is not mapped back to a resource name; the value is returned as is.
            return value;
        }
    }
}
