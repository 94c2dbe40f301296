/*
 * Code-behind for a window backed by an ElecGearRatioCalcViewModel that it creates and keeps in
 * _model. The title, label, button and column texts are looked up through LanguageManager by
 * resource key and reapplied on each LanguageChanged event. When a TreeNode is selected in the
 * tree view, that node's Value is passed to the view model's TreeViewSelect.
 */
using ServoView.ViewModel.Base;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.SerialConnConfig
{
    /// <summary>
    /// ElectronicGearRatioCalc.xaml 的交互逻辑
    /// </summary>
    public partial class ElectronicGearRatioCalc : Window
    {
        Servo.ViewModel.ElecGearRatioCalcViewModel _model;

        public ElectronicGearRatioCalc()
        {
            InitializeComponent();

            _model = new Servo.ViewModel.ElecGearRatioCalcViewModel();
            DataContext = _model;

            InitText();
            Servo.BaseTool.LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            Title = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电子齿轮比换算工具");
            lbl1.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("机械规格") + ":";
            lbl2.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("编码器分辨率:");
            lbl3.Content = "1 " + Servo.BaseTool.LanguageManager.Instance.GetResoucesString("指令单位");
            btn1.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("计算");
            col1.Header = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("配置组合");
        }

        private void leftView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A null event argument, a null NewValue or an item that is not a TreeNode all fail
            // this test, so TreeViewSelect only receives values from TreeNode items.
            if (e?.NewValue is TreeNode)
            {
                _model.TreeViewSelect((e.NewValue as TreeNode).Value);
            }
        }
    }

}
