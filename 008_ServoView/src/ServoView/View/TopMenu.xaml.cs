/*
 * Drives the top menu bar: localized tooltips for its buttons, keyboard shortcuts that run menu
 * commands, and a command that opens a top-level menu by tag. Menu items are matched by their Tag
 * string, against the pressed key's name in TopMenu_KeyDown and against the command parameter in
 * CommandBinding_Open. The control registers itself in ViewHelper and refreshes its tooltip text
 * whenever the language changes.
 */
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using ServoView.View.ProjectViews;
using ServoView.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ServoView.View
{
    /// <summary>
    /// TopMenu.xaml 的交互逻辑
    /// </summary>
    public partial class TopMenu : UserControl
    {
        public TopMenu()
        {
            InitializeComponent();
            KeyDown+=TopMenu_KeyDown;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ViewHelper.TopMenu = this;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// btn1 and btn2 are looked up through LanguageManager by key, while btn3 to btn5 read the
        /// generated Resources properties, which return text for the resource culture set at the
        /// time of the call.
        /// </summary>
        private void InitText()
        {
            btn1.ToolTip = LanguageManager.Instance.GetResoucesString("伺服通讯");
            btn2.ToolTip = LanguageManager.Instance.GetResoucesString("报警显示");
            btn3.ToolTip = Servo.Resources.Properties.Resources.MonitorMenuConfig;
            btn4.ToolTip = Servo.Resources.Properties.Resources.WizardAutoTune;
            btn5.ToolTip = Servo.Resources.Properties.Resources.SoftResetConfig;
        }

       
        /// <summary>
        /// 手动弹出菜单栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void CommandBinding_Open(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null || e.Parameter == null) return;
            // Every top-level entry must be a MenuItem, because the foreach casts each one. Every
            // entry whose Tag text equals the parameter text is opened, not just the first.
            foreach (MenuItem item in topMenu.Items)
            {
                if (item != null)
                {
                    if (item.Tag != null)
                    {
                        if (item.Tag.ToString().Equals(e?.Parameter.ToString()))
                        {
                            item.IsSubmenuOpen = true;
                            if (item.HasItems)
                            {
                                // The continue only skips focusing when the first child is not a
                                // MenuItem; the submenu has already been opened.
                                if (item.Items[0] is not MenuItem menuItem) continue;
                                menuItem.Focus();
                            }
                        }
                    }
                }
            }
        }
        private void TopMenu_KeyDown(object sender, KeyEventArgs e)
        {
            // A key press runs the command of the menu item whose Tag equals the key name; for
            // example, Key.F5 turns into the text F5 and matches an item tagged F5.
            var item = FindMenu(e.Key, topMenu.Items);
            if (item != null)
            {
                item.Focus();
                item.Command?.Execute(item.CommandParameter);
            }
        }
        /// <summary>
        /// The search is depth-first: the first pass recurses into open submenus before this
        /// level's tags are checked, so a match inside an open submenu wins over one at this level.
        /// Closed submenus are never searched, and a null or empty collection gives null.
        /// </summary>
        private MenuItem? FindMenu(Key k, ItemCollection? items)
        {
            if (items == null) return null;
            if (items.Count == 0) return null;
            foreach (object item in items)
            {
                if (item is MenuItem menuItem)
                {
                    if (menuItem != null
                    && menuItem.HasItems
                    && menuItem.IsSubmenuOpen)
                    {
                        var find = FindMenu(k, menuItem.Items);
                        if (find != null) return find;
                    }
                }
            }
            foreach (object item in items)
            {
                if (item is MenuItem menuItem)
                {
                    if (menuItem?.Tag?.ToString() == k.ToString())
                    {
                        return menuItem;
                    }
                    if (menuItem != null && menuItem.HasItems && menuItem.IsSubmenuOpen)
                    {
                        var toreturn = FindMenu(k, menuItem.Items);
                        if (toreturn != null) return toreturn;
                    }
                }
            }
            return null;
        }

        private void CommandBinding_OpenPage(object sender, ExecutedRoutedEventArgs e)
        {
            var url = e?.Parameter;
        }

        private void NewProject(object sender, RoutedEventArgs e)
        {
            NewProject np = new NewProject();
            np.ShowDialogWithOwner();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e != null)
            {
                // Every command routed to this binding is always enabled.
                e.CanExecute = true;
            }
        }
    }
}
