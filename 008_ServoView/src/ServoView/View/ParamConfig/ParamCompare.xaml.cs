/*
 * A parameter-comparison control with localized labels and column headers. Its
 * ParamCompareViewModel is created on Loaded and receives the row5 and row7 columns. Two combo
 * boxes pass their selected indexes to the model's CompareIndex and OriginIndex whenever their
 * drop-downs close.
 */
using CustomView;
using Servo.BaseTool;
using Servo.Project;
using Servo.Resources.Properties;
using Servo.ViewModel;
using ServoView.ViewModel.ParamConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// ParamCompare.xaml 的交互逻辑
    /// </summary>
    public partial class ParamCompare : BaseUserCtrl
    {
        public ParamCompare()
        {
            InitializeComponent();
            Loaded += ParamCompare_Loaded;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }
        private void InitText()
        {
            // The one lookup of the compare text serves both lbl2 and btn1.
            var cmpStr = LanguageManager.Instance.GetResoucesString("比较");
            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("原数据")+": ";
            this.lbl2.Content = cmpStr + ": ";
            // The Axis text is reused for two labels, each ending in a full-width colon, and for
            // the row4 and row6 headers.
            var axis = Servo.Resources.Properties.Resources.Axis;
            this.lbl3.Content = axis + "：";
            this.lbl4.Content = axis + "：";
            this.btn1.Content = cmpStr;
            btn2.Content = LanguageManager.Instance.GetResoucesString("数据导出");
            this.row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            this.row2.Header = Servo.Resources.Properties.Resources.Name;
            this.row4.Header = Servo.Resources.Properties.Resources.Axis;
            this.row6.Header = Servo.Resources.Properties.Resources.Axis;
            this.row8.Header = LanguageManager.Instance.GetResoucesString("修改生效方式");
        }
        private void ParamCompare_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext is null until the first Loaded, and each Loaded replaces it with a
            // new view model, which is why the handlers below check for null.
            this.DataContext = new ParamCompareViewModel(row5, row7);
            // These are the starting selections; the view model gets indexes only through the
            // DropDownClosed handlers.
            cb1.SelectedIndex = 0;
            cb2.SelectedIndex = 2;
        }

        private void Source_DropDownClosed(object sender, EventArgs e)
        {
            var viewModel = DataContext as ParamCompareViewModel;
            if (viewModel is not null)
            {
                // The selection is passed on only when the list closes, and the cast assumes that
                // the handler is attached to a ComboBox.
                viewModel.CompareIndex = (sender as ComboBox).SelectedIndex;
            }
        }

        private void Origin_DropDownClosed(object sender, EventArgs e)
        {
            var viewModel = DataContext as ParamCompareViewModel;
            if (viewModel is not null)
            {
                // Same pattern as above, but this combo box sets OriginIndex.
                viewModel.OriginIndex = (sender as ComboBox).SelectedIndex;
            }
        }
    }
}
