/*
 * Drives a monitor panel with a tree view and two parameter grids, feeding tree selections into
 * FreeMonitorViewModel and keeping layout and text in step with the host window. The constructor
 * labels the columns and buttons, subscribes to language and center-size events, and sizes the
 * panel once from the central document's current render size. Selecting a tree node rebuilds the
 * view model's list and scrolls the first grid back to the top. Data setup and teardown go through
 * the base control's InitEvents and DisposeEvents overrides, which reach the view model only when
 * it is the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using ServoView.ViewModel.MonitorConfig;

namespace ServoView.View.MonitorConfig
{
    /// <summary>
    /// FreeMonitorPanel.xaml 的交互逻辑
    /// </summary>
    public partial class FreeMonitorPanel : BaseUserCtrl
    {
        public FreeMonitorPanel()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            Size size = ViewHelper.CenterDoc.RenderSize;
            // Runs the resize handler once up front so the panes have a height before any
            // CenterSizeChanged event arrives; 35 is taken off the render height first.
            Dock_SizeChanged(null, new SizeEventArgs(0, 0, size.Width, size.Height - 35));
        }

        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            // Queuing onto the application dispatcher means the height changes run on the UI
            // thread after the current work, whichever thread raised the event.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // The tree view and both grids get the same height: with HeightValue 500, (500 -
                // 40) / 2 - 10 = 220.
                var high = (e.HeightValue - 40) / 2 - 10;
                this.leftView.SafeHeight(high);
                paramGrid.SafeHeight(high);
                paramGrid1.SafeHeight(high);
            });
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selected item that is not a TreeNode becomes null, and that null is still passed
            // to InitList.
            var node = e.NewValue as ViewModel.Base.TreeNode;
            if (this.DataContext is FreeMonitorViewModel vm)
            {
                vm.InitList(node);
            }
            // Runs even when the DataContext is not the expected view model.
            ResetScorll();
        }
        /// <summary>
        /// Scrolls the ScrollViewer inside paramGrid to the top, using Dispatcher.Invoke so the
        /// call waits until the UI thread has done it.
        /// </summary>
        public void ResetScorll()
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                ScrollViewer scrollViewer = GetScrollViewer(paramGrid) as ScrollViewer;
                scrollViewer.ScrollToVerticalOffset(0);
            }));
           

        }
        public ScrollViewer GetScrollViewer(DataGrid dataGrid)
        {
            return GetVisualChild(dataGrid);
        }

        /// <summary>
        /// Searches the visual tree depth first: a child that is itself a ScrollViewer ends the
        /// loop, otherwise the result of searching that child's subtree becomes the current answer.
        /// </summary>
        public ScrollViewer GetVisualChild(Visual parent)
        {
            ScrollViewer child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                Visual v = VisualTreeHelper.GetChild(parent, i) as Visual;
                child = v as ScrollViewer;
                if (child != null)
                {
                    break;
                }
                child = GetVisualChild(v);
            }
            return child;
        }
        private void InitText()
        {
            // Every header and button label is read again from the strongly typed resources, so
            // calling this after a language change relabels the controls in place.
            row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            row2.Header = Servo.Resources.Properties.Resources.Name;
            row3.Header = Servo.Resources.Properties.Resources.SettedValue;
            row4.Header = Servo.Resources.Properties.Resources.Unit;

            row11.Header = Servo.Resources.Properties.Resources.SerialNo;
            row12.Header = Servo.Resources.Properties.Resources.Name;
            row14.Header = Servo.Resources.Properties.Resources.Unit;

            btn1.Content = Servo.Resources.Properties.Resources.Monitor;
            btn2.Content = Servo.Resources.Properties.Resources.Delete;
            btn3.Content = Servo.Resources.Properties.Resources.DeleteAll;
            btn4.Content = Servo.Resources.Properties.Resources.MoveUp;
            btn5.Content = Servo.Resources.Properties.Resources.MoveDown;
            btn6.Content = Servo.Resources.Properties.Resources.MoveTop;     
            btn7.Content = Servo.Resources.Properties.Resources.MoveBottom;
        }

        public override void InitEvents()
        {
            // Does nothing when the DataContext is some other type.
            if (this.DataContext is FreeMonitorViewModel vm) vm.InitData();
        }

        public override void DisposeEvents()
        {
            if (this.DataContext is FreeMonitorViewModel vm) vm.DisposeData();
        }

        /// <summary>
        /// Delegates to DisposeEvents so that both teardown paths end in DisposeData.
        /// </summary>
        public override void DisposeDatas()
        {
            this.DisposeEvents();
        }
    }
}
