/*
 * Hosts pages opened in the right-hand dock pane and toggles a group of pages on or off each time
 * SwitchScreen is called with a page name. SwitchScreen builds a new page control and gives it a
 * shared view model from MainWindowModel when one is keyed by that name. It then closes an open
 * document of the same group, reuses a floating window of that group, or docks a new ConfigDock at
 * the end of panelTop. A page gets InitEvents when it is shown and DisposeEvents when it is
 * replaced or closed. The Tg_Btn_Right toggle is shown while the pane has documents and is hidden
 * once the last one closes.
 */
using Servo.BaseTool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ServoView.View.ParamConfig;
using ServoView.View.ErrConfig;
using ServoView.View.MonitorConfig;
using ServoView.ViewModel;
using Servo.ViewModel;
using ServoView.View.OscillogramConfig;

namespace ServoView.View
{
    /// <summary>
    /// RightDoc.xaml 的交互逻辑
    /// </summary>
    public partial class RightDoc : UserControl
    {
        public RightDoc()
        {
            InitializeComponent();
            // Registered once per instance in the constructor; the static LanguageManager keeps
            // this control referenced while the handler is subscribed.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ViewHelper.RightDoc = this;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            if(panelTop?.Children?.Count > 0)
            {
                foreach(var item in panelTop.Children)
                {
                    // Children whose content is not a BaseUserCtrl keep their old title.
                    BaseUserCtrl? ctrl = item.Content as BaseUserCtrl;
                    if(ctrl != null)
                    {
                        // SubTitle holds a resource key, so the title is looked up again in the
                        // new language.
                        item.Title = LanguageManager.Instance.GetResoucesString(ctrl.SubTitle);
                    }
                }
            }
        }
        /// <summary>
        /// Without a model keyed by pageName, the control keeps whatever DataContext it set for
        /// itself.
        /// </summary>
        private void SetModel(string pageName, BaseUserCtrl ctrl)
        {
            if (MainWindowModel.Instance.Models?.ContainsKey(pageName) == true)
            {
                ctrl.DataContext = MainWindowModel.Instance.Models[pageName];
            }
        }
        /// <summary>
        /// 右侧点击左侧导航栏切换界面
        /// </summary>
        internal void SwitchScreen(string pageName)
        {
            BaseUserCtrl ctrl = null;
            // Only these three names map to a page; any other name leaves the pane unchanged. A
            // fresh control is built on every call.
            switch (pageName)
            {
                case "ErrAlarmConfig":
                    ctrl = new View.ErrConfig.ErrAlarmConfig();
                    break;
                case "MonitorPanel":
                    ctrl = new ServoView.View.MonitorConfig.MonitorPanel();
                    break;
                case "FreeMonitorPanel":
                    ctrl = new ServoView.View.MonitorConfig.FreeMonitorPanel();
                    break;               
            }
            if (ctrl == null)
            {
                return;
            }
            SetModel(pageName, ctrl);
            var title = LanguageManager.Instance.GetResoucesString(ctrl.SubTitle);
            // Matching is by Group, not by page, so any open document of the same group counts as
            // this page being open.
            var dock = panelTop.Children.FirstOrDefault(x => (x as BaseLayoutDoc)?.Group == ctrl.Group);
            if (dock == null)
            {
                // CheckData runs only when a new document would be opened; a false result cancels
                // before anything is created or shown.
                if(ctrl.CheckData()==false)
                {
                    return;
                }

                // If a floating window already holds a page of the same group, the new control
                // replaces that page's content inside the predicate, and no docked tab is made.
                // The replaced control gets a DisposeEvents call, and the new one gets an
                // InitEvents call.
                if (ctrl.CanFloat &&
                   dockManager.Layout.FloatingWindows.FirstOrDefault(x =>
                   {
                       if (x is Xceed.Wpf.AvalonDock.Layout.LayoutDocumentFloatingWindow documentWindow)
                       {
                           if (documentWindow.ChildrenCount > 0)
                           {
                               if (documentWindow.Children.FirstOrDefault() is BaseLayoutDoc doc2)
                               {
                                   if (doc2.Group == ctrl.Group)
                                   {
                                       if (doc2.Content is BaseUserCtrl oldCtrl)
                                       {
                                           oldCtrl.DisposeEvents();
                                       }
                                       doc2.Content = ctrl;
                                       ctrl.InitEvents();
                                       return true;
                                   }
                               }
                           }
                       }
                       return false;
                   }) != null)
                {
                    return;
                }
                dock = new ParamConfig.ConfigDock(title, ctrl.Group, ctrl.SubTitle, pageName);
                // Closing a floating document that is no longer in panelTop is cancelled, and the
                // document is docked back instead; any other close releases the page's events.
                dock.Closing += (s, e) =>
                {
                    if (dock.IsFloating
                        && !panelTop.Children.Contains(dock))
                    {
                        // Float to Document
                        e.Cancel = true;
                        dock.DockAsDocument();
                    }
                    else
                    {
                        if (dock.Content is BaseUserCtrl bctrl)
                        {
                            bctrl.DisposeEvents();
                        }
                    }
                };
                dock.Closed += (s, e) =>
                {
                    // When the last document closes, the toggle button is hidden and unchecked.
                    if (panelTop.Children.Count == 0)
                    {
                        Tg_Btn_Right.Visibility = Visibility.Hidden;
                        Tg_Btn_Right.IsChecked = false;
                    }
                };
                // Inserting at Children.Count appends the new document after all open ones.
                panelTop.InsertChildAt(panelTop.Children.Count, dock);
                var idx = panelTop.Children.IndexOf(dock);
                // InitEvents runs before the control is set as the dock's content below.
                ctrl.InitEvents();
            }
            else
            {
                // A second request for an open group closes that document, so the call works as a
                // toggle. Closing then runs DisposeEvents on the old page, and the new control is
                // dropped without InitEvents.
                dock.Close();
                return;
            }
            // Reached only after a new document was docked, because the floating-reuse and close
            // branches return before this point.
            Tg_Btn_Right.Visibility = Visibility.Visible;
            Tg_Btn_Right.IsChecked = true;
            dock.Content = ctrl;
            dock.CanClose = ctrl.CanClose;
            dock.CanFloat = ctrl.CanFloat;
            dock.IsSelected = true;
        }
        /// <summary>
        /// 获取面板中当前所有打开的子集标题
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllOpenedTitles()
        {
            // Returns the DocName of each document in pane order, or a new empty list when none is
            // open.
            var titles =  panelTop.Children.Select(x => (x as BaseLayoutDoc).DocName);
            if (titles.Count() <= 0) return new List<string>();
            return titles.ToList();
        }
    }
}
