/*
 * Hosts the main document area, where pages derived from BaseUserCtrl appear as tabs in panelTop
 * or as floating windows of dockManager, with at most one dock per Group. SwitchScreen is the
 * entry point. It first closes or replaces a page whose Group is listed in the new page's
 * ConflictItem. It then either swaps the content of the dock already holding that Group or creates
 * a ConfigDock. A shown page goes through CheckData, initDatas and InitEvents, and a replaced or
 * closed one through DisposeDatas. On load the first page is shown, a language change retitles
 * open tabs, and size changes are forwarded through ServoEvents.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Resources.Properties;
using ServoView.View.ParamConfig;
using ServoView.View.WizardViews;
using ServoView.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Xceed.Wpf.AvalonDock.Layout;

namespace ServoView.View
{
    /// <summary>
    /// CenterDoc.xaml 的交互逻辑
    /// </summary>
    public partial class CenterDoc :UserControl
    {
        public CenterDoc()
        {
            InitializeComponent();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            // Publishes this instance through ViewHelper so other code can call SwitchScreen and
            // CloseScreen without holding a reference.
            ViewHelper.CenterDoc = this;

            //当CenterDoc大小改变的时候，通知所有的Dock控件大小改变
            this.SizeChanged += CenterDoc_SizeChanged;
            this.Loaded += CenterDoc_Loaded;
        }

        private void CenterDoc_Loaded(object sender, RoutedEventArgs e)
        {
            #region 初始化状态

            //启动页面
            SubItem item = new SubItem(nameof(FirstPage), new FirstPage(), false, 0);
            // Conflict handling is skipped for the start page, but it still needs a non-empty
            // Group or SwitchScreen shows nothing.
            SwitchScreen(item, false);
            #endregion
        }

        private void CenterDoc_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Zero-sized layouts are not reported.
            if (e.NewSize.Width > 0 && e.NewSize.Height > 0)
                Task.Run(() =>
                {
                    // Raised on a thread-pool thread, so handlers that touch UI must marshal to
                    // the dispatcher; the height passed is 35 less than the control's.
                    ServoEvents.CenterSizeChanged?.Invoke(null, new SizeEventArgs(1, 1, e.NewSize.Width, e.NewSize.Height - 35));
                });
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            if (panelTop?.Children?.Count > 0)
            {
                using var it = panelTop.Children.GetEnumerator();
                while (it.MoveNext())
                {
                    // Only tabs hosting a BaseUserCtrl are retitled, using the page's SubTitle as
                    // the resource key.
                    if (it.Current.Content is BaseUserCtrl doc)
                    {
                        it.Current.Title = LanguageManager.Instance.GetResoucesString(doc.SubTitle);
                    }
                }
            }
        }

        internal void SwitchScreen(SubItem item, bool supportConflict = true)
        {

            // A null item, a null screen or a screen that is not a BaseUserCtrl is ignored
            // silently.
            if (item?.Screen == null || item.Screen is not BaseUserCtrl ctrl)
                return;

            // Group is the key that ties a page to its dock, so pages without one are never shown.
            if (string.IsNullOrWhiteSpace(ctrl.Group))
                return;


            #region 处理显示冲突事件
            if (!string.IsNullOrWhiteSpace(ctrl.ConflictItem) && supportConflict)
            {
                // ConflictItem is a comma-separated list of groups, for example "A,B"; entries are
                // compared exactly as split, without trimming.
                var items = ctrl.ConflictItem.Split(',');
                LayoutContent content = panelTop.Children.FirstOrDefault(x => !string.IsNullOrWhiteSpace((x as BaseLayoutDoc)?.Group) && items.Contains((x as BaseLayoutDoc).Group));
                if (content != null)
                {
                    var requst = CustomView.Message.Show(string.Format(Servo.Resources.Properties.Resources.ConflictItemFormat, LanguageManager.Instance.GetResoucesString(content.Title)), Servo.Resources.Properties.Resources.WarnTip, MessageBoxButton.OKCancel);
                    // Cancel, or a dialog closed without an answer, aborts the whole switch.
                    if (!(requst == true))
                        return;
                    if (content.Content is BaseUserCtrl baseUserCtrl)
                        baseUserCtrl.DisposeEvents();
                    // Closing the dock also runs its Closing handler, which may call
                    // ClosingCheckData and DisposeDatas on the old page.
                    content.Close();
                }
                else
                {
                    // With no conflicting tab docked, the first floating window whose page group
                    // conflicts gets the new page as its content inside this predicate.
                    var wind = dockManager.Layout.FloatingWindows.FirstOrDefault(x =>
                    {
                        if (x is not LayoutDocumentFloatingWindow win)
                            return false;
                        if (win.ChildrenCount <= 0)
                            return false;
                        if (win.Children.FirstOrDefault() is not BaseLayoutDoc content)
                            return false;
                        if (!items.Contains(content.Group))
                            return false;
                        content.Content = ctrl;
                        return true;
                    });
                    if (wind != null)
                        content = wind.Children.FirstOrDefault() as BaseLayoutDoc;

                }
            }

            #endregion


            string title = LanguageManager.Instance.GetResoucesString(ctrl.SubTitle);
            // Looks only among docked tabs; floating docks of the same group are handled below.
            var dock = panelTop.Children.FirstOrDefault(x => (x as BaseLayoutDoc)?.Group == ctrl.Group);
            if (dock == null)
            {
                //显示界面的前置校验工作
                if (!ctrl.CheckData())
                    return;

                //Init Datas
                ctrl.initDatas();
                //Init Dock

                if (ctrl.CanFloat && dockManager.Layout.FloatingWindows.FirstOrDefault(x =>
                {
                    if (x is not LayoutDocumentFloatingWindow)
                        return false;
                    if ((x as LayoutDocumentFloatingWindow).ChildrenCount <= 0)
                        return false;
                    if ((x as LayoutDocumentFloatingWindow).Children.FirstOrDefault() is not BaseLayoutDoc content)
                        return false;
                    if (content.Group != ctrl.Group)
                        return false;
                    // The page it replaces is released, and the new page's events are started.
                    if (content.Content is BaseUserCtrl old && old != ctrl)
                    {
                        old.DisposeDatas();
                        ctrl.InitEvents();
                    }
                    // Returning here skips the shared InitEvents and the CanClose and CanFloat
                    // updates, so a page already hosted in this floating window is not
                    // re-initialised.
                    content.Content = ctrl;
                    return true;
                }) != null)
                    return;

                dock = new ConfigDock(title, ctrl.Group, ctrl.SubTitle, item.Name);
                dock.Closing += (s, e) =>
                {
                    // Closing a floating dock that is not in panelTop is cancelled and the dock is
                    // moved back into the document area.
                    if (dock.IsFloating && !panelTop.Children.Contains(dock))
                    {
                        e.Cancel = true;
                        (dock as ConfigDock).DockAsDocument();
                    }
                    else if (dock.Content is BaseUserCtrl doc)
                    {
                        // Page data is released only when ClosingCheckData returns true; the close
                        // goes ahead either way.
                        if (doc.ClosingCheckData())
                            doc.DisposeDatas();
                    }
                };
                // New docks are appended as the last tab.
                panelTop.InsertChildAt(panelTop.Children.Count, dock);
                var index = panelTop.Children.IndexOf(dock);
            }
            else
            {
                // CheckData is not run on this path, and initDatas runs only when no docked tab
                // already shows this SubTitle.
                if (panelTop.Children.FirstOrDefault(x => (x as BaseLayoutDoc)?.SubTitle == ctrl.SubTitle) == null)
                {
                    //Init Datas
                    ctrl.initDatas();
                }

                if (dock.Content is BaseUserCtrl c)
                {
                    // The same page is already in this group's dock, so it is only brought to
                    // front.
                    if (c.SubTitle == ctrl.SubTitle)
                    {
                        (dock as BaseLayoutDoc).IsSelected = true;
                        return;
                    }
                    else
                    {
                        // A different page of the same group is being replaced, so its data is
                        // released before the swap.
                        c.DisposeDatas();
                    }
                }

                dock.Title = title;
            }
            //Init Events
            ctrl.InitEvents();
            // Closability and floatability come from the page each time it is shown.
            dock.Content = ctrl;
            dock.CanClose = ctrl.CanClose;
            dock.CanFloat = ctrl.CanFloat;
            dock.IsSelected = true;
        }

        /// <summary>
        /// Senders that are not pages, or that have no Group, are ignored; the page is closed by
        /// its SubTitle.
        /// </summary>
        internal void CloseScreen(object sender)
        {

            if (sender is not BaseUserCtrl ctrl)
                return;
            if (string.IsNullOrWhiteSpace(ctrl.Group))
                return;

            CloseScreen(ctrl.SubTitle);

        }

        internal void CloseScreen(string title)
        {

            // Both the first docked tab and the first floating window with this SubTitle are
            // closed, if present.
            var dock = panelTop.Children.FirstOrDefault(x => (x as BaseLayoutDoc)?.SubTitle == title);
            if (dock != null)
            {
                dock.Close();
            }
            var floating = dockManager.Layout.FloatingWindows.FirstOrDefault(x =>
            {
                if (x is not LayoutDocumentFloatingWindow win)
                    return false;
                if (win.ChildrenCount <= 0)
                    return false;
                if (win.Children.FirstOrDefault() is not BaseLayoutDoc content)
                    return false;
                if (content.SubTitle != title)
                    return false;
                return true;
            });
            if (floating != null)
                (floating.Children.FirstOrDefault() as BaseLayoutDoc).Close();
        }

        internal void CloseAllScreens()
        {
            // Floating windows are closed first, then docked tabs. Each loop always takes index 0,
            // so it advances only as Close removes that item from its collection.
            while (dockManager.Layout.FloatingWindows?.Count > 0)
            {
                var floating = dockManager.Layout.FloatingWindows[0];
                if (floating != null)
                    (floating.Children.FirstOrDefault() as BaseLayoutDoc).Close();
            }

            while (panelTop.ChildrenCount > 0)
            {
                var dock = panelTop.Children[0];
                if (dock != null)
                    dock.Close();
            }
        }


        public List<string> GetAllOpenedTitles()
        {
            // Only docked tabs are listed, not floating windows; an empty panel yields an empty
            // list.
            var screens = panelTop.Children.Select(x => (x as BaseLayoutDoc).DocName);

            if (screens.Count() <= 0)
                return new List<string>();

            return screens.ToList();

        }
    }
}
