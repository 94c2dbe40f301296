/*
 * A user control that creates its own MotorSelectViewModel, makes it the DataContext and exposes
 * it through the Model field. MotorMain reads that field to wire its view model and to fetch the
 * search criteria on a tab change. The texts for the search criteria group, the limits group and
 * the result grid columns come from LanguageManager key lookups and are refilled on a language
 * change. A double click on the grid asks the view model to open motor information.
 */
using Servo.BaseTool;
using Servo.ViewModel.MotorSelection;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.MotorSelection
{
    /// <summary>
    /// MotorSelect.xaml 的交互逻辑
    /// </summary>
    public partial class MotorSelect : BaseUserCtrl
    {
        /// <summary>
        /// A public field filled in the constructor. MotorMain reads it right after creating this
        /// control, so it must not be null by then.
        /// </summary>
        public MotorSelectViewModel Model;

        public MotorSelect()
        {
            InitializeComponent();
            // The view model is created after InitializeComponent and then set as DataContext, so
            // the bindings resolve against it.
            Model = new MotorSelectViewModel();
            DataContext = Model;

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.gop1.Header = LanguageManager.Instance.GetResoucesString("检索条件");
            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("电机系列：");
            this.lbl2.Content = LanguageManager.Instance.GetResoucesString("使用电压：");
            this.lbl3.Content = LanguageManager.Instance.GetResoucesString("惯量系列：");
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("法兰：");
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("编码器类型：");
            this.lbl6.Content = LanguageManager.Instance.GetResoucesString("抱闸：");
            this.lbl7.Content = LanguageManager.Instance.GetResoucesString("油封：");
            // For this label the separator is appended in code instead of being part of the lookup
            // key.
            this.lbl8.Content = LanguageManager.Instance.GetResoucesString("电机侧线缆接口类型") + ": ";

            this.gop2.Header = LanguageManager.Instance.GetResoucesString("限定");
            this.col1.Header = LanguageManager.Instance.GetResoucesString("限定项");
            this.col2.Header = LanguageManager.Instance.GetResoucesString("限定值");
            btn1.Content = LanguageManager.Instance.GetResoucesString("判定");

            this.col3.Header = LanguageManager.Instance.GetResoucesString("电机型号");
            this.col4.Header = LanguageManager.Instance.GetResoucesString("功率（KW）");
            this.col5.Header = LanguageManager.Instance.GetResoucesString("惯量比（倍）");
            this.col6.Header = LanguageManager.Instance.GetResoucesString("转速（r/min）");
            this.col7.Header = LanguageManager.Instance.GetResoucesString("平均负载（%）");
            this.col8.Header = LanguageManager.Instance.GetResoucesString("摩擦转矩（%）");
            this.col9.Header = LanguageManager.Instance.GetResoucesString("最大转矩（%）");
        }

        /// <summary>
        /// The preview event tunnels down from the grid, so it fires for any double click inside it
        /// before the grid handles the click itself.
        /// </summary>
        private void DataGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Model.OpenMotorInfo();
        }
    }
}
