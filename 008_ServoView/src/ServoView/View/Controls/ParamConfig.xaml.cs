/*
 * Code-behind for the parameter table, bound to the ParamViewModel singleton. The constructor
 * fills localized texts and subscribes to language, parameter, size and authority events. The
 * input stack is shown only when AuthorityLevel contains 1. The grid height is kept 45 units
 * smaller whenever that stack is visible, both when the authority level changes and when the dock
 * is resized. Pressing Enter in the query box runs Search. ResetScorll finds a ScrollViewer inside
 * the DataGrid and scrolls it to the top.
 */
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using ServoView.ViewModel.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ServoView.View.Controls
{
    /// <summary>
    /// ParamConfig.xaml 的交互逻辑
    /// </summary>
    public partial class ParamConfig : BaseUserCtrl
    {
        #region 构造对象初始化
        public ParamConfig()
        {
            InitializeComponent();
            DataContext = ParamViewModel.Instance;
            InitText();

            // Level 1 in AuthorityLevel is what shows the value input row.
            ParamViewModel.Instance.ShowInputStack = ProjectManager.Instance.AuthorityLevel.Contains(1) ? Visibility.Visible : Visibility.Collapsed;
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ParamViewModel.Instance.ParamsChanged += Parameters_Changed;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            ServoEvents.AuthorityLevelChanged += (s, e) =>
            {
                // The current search is run again after the authority level changes.
                ParamViewModel.Instance.Search(ParamViewModel.Instance.SearchText);

                if (ProjectManager.Instance.AuthorityLevel.Contains(1))
                {
                    // The grid gives up 45 units when the input stack becomes visible and takes
                    // them back when it hides. This runs before ShowInputStack is updated below.
                    paramGrid.Height -= 45;
                }
                else
                {
                    paramGrid.Height += 45;
                }
                ParamViewModel.Instance.ShowInputStack = ProjectManager.Instance.AuthorityLevel.Contains(1) ? Visibility.Visible : Visibility.Collapsed;
            };
        }

        private void Dock_SizeChanged(object sender, Servo.BaseTool.Events.SizeEventArgs e)
        {
            // The resize is queued on the UI dispatcher. For a HeightValue of 650, the grid gets
            // (650 - 50) * 0.8 - 5 = 475, or 430 if the stack shows, and the description gets 120.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                paramGrid.SafeHeight((e.HeightValue - 50) * 0.8 - 5 - (_showStack.Visibility != Visibility.Collapsed ? 45 : 0));
                desc.SafeHeight((e.HeightValue - 50) * 0.2);
            }));
        }

        private void Parameters_Changed(object sender, Servo.BaseTool.Events.BoolEventArgs e)
        {
            // A null event or a false value hides the range and default value columns.
            if (e != null && e.Value)
            {
                row5.Visibility = Visibility.Visible;
                row7.Visibility = Visibility.Visible;
            }
            else
            {
                row5.Visibility = Visibility.Collapsed;
                row7.Visibility = Visibility.Collapsed;
            }
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Called from the constructor and again on every language change, so every label and
        /// header follows the current language.
        /// </summary>
        private void InitText()
        {
            btnRead.Content = Servo.Resources.Properties.Resources.ReadData;
            btnWrite.Content = Servo.Resources.Properties.Resources.WriteData;

            btnRecover.Content = Servo.Resources.Properties.Resources.RecoverTip;
            btnOpen.Content = Servo.Resources.Properties.Resources.Open;
            btnSave.Content = Servo.Resources.Properties.Resources.Save;
            btnCompare.Content = Servo.Resources.Properties.Resources.ParamsCompare;

            btn1.Content = Servo.Resources.Properties.Resources.Read;
            btn2.Content = Servo.Resources.Properties.Resources.Write;

            lbl1.Content = Servo.Resources.Properties.Resources.ValueTip;
            lbl2.Content = Servo.Resources.Properties.Resources.ReReadTip;
            lblQuery.Content = Servo.Resources.Properties.Resources.QueryTip;

            row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            row2.Header = Servo.Resources.Properties.Resources.Name;
            row3.Header = Servo.Resources.Properties.Resources.SettedValue;
            row4.Header = Servo.Resources.Properties.Resources.Unit;
            row5.Header = Servo.Resources.Properties.Resources.ValueRange;
            row7.Header = Servo.Resources.Properties.Resources.DefaultValue;
            row8.Header = Servo.Resources.Properties.Resources.ModifiedType;
        }
        #endregion

        #region 参数查询
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The search runs only on Enter, not on each keystroke.
            if (e.Key == Key.Enter)
            {
                TextBox cmb = sender as TextBox;
                if (cmb != null)
                {
                    ParamViewModel.Instance.Search(cmb.Text);
                }
            }
        }

        public void ResetScorll()
        {
            // This runs synchronously on the control's dispatcher. It assumes the DataGrid's
            // template is loaded and contains a ScrollViewer.
            this.Dispatcher.Invoke(() =>
            {
                ScrollViewer sv = GetScrollViewer(paramGrid);
                sv.ScrollToVerticalOffset(0);
            });
        }

        public ScrollViewer GetScrollViewer(DataGrid dataGrid)  //便利控件，获得dataGrid控件中的ScrollView控件
        {
            return GetVisualChild(dataGrid);
        }

        /// <summary>
        /// Checks each visual child in turn and recurses into any child that is not a ScrollViewer.
        /// The loop stops as soon as a direct child is a ScrollViewer.
        /// </summary>
        public ScrollViewer GetVisualChild(Visual parent)
        {
            ScrollViewer child = null;
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as ScrollViewer;
                if (child == null)
                {
                    child = GetVisualChild(v);
                }
                else
                {
                    break;
                }
            }
            return child;
        }
        #endregion
    }
}
