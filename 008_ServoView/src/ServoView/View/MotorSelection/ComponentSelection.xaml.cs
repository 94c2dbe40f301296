/*
 * Modal dialog that lets the user pick a part from the given items: the list goes to a
 * ComponentSelectionViewModel bound as DataContext, and captions come from language resources.
 * Confirming, by the OK button or a double click on the list, stores the view model's OnOK result
 * in SelectedInfo before the window closes.
 */
using Servo.BaseTool;
using MotorSelection.Definition.Class;
using Servo.ViewModel.MotorSelection;
using Servo.Resources.Properties;
using System.Collections.Generic;
using System.Windows;

namespace ServoView.View.MotorSelection
{
    /// <summary>
    /// ComponentSelection.xaml 的交互逻辑
    /// </summary>
    public partial class ComponentSelection : Window
    {
        /// <summary>
        /// Assigned only in OK, so it keeps its initial null after Cancel.
        /// </summary>
        public PartInfo? SelectedInfo;

        ComponentSelectionViewModel _model;

        public ComponentSelection(List<ItemStruct> items)
        {
            InitializeComponent();
            _model = new ComponentSelectionViewModel(items);
            this.DataContext = _model;
            InitText();
        }

        private void InitText()
        {
            Title = LanguageManager.Instance.GetResoucesString("部件选择");
            gop1.Header = LanguageManager.Instance.GetResoucesString("基本信息");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("部件菜单：");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("部件名：");
            col1.Header = LanguageManager.Instance.GetResoucesString("项目名");
            col2.Header = LanguageManager.Instance.GetResoucesString("项目值");
            col3.Header = Servo.Resources.Properties.Resources.Unit;
            btn1.Content= Servo.Resources.Properties.Resources.TxtOK;
            btn2.Content = Servo.Resources.Properties.Resources.TxtCancl;
        }

        private void ListView_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reuses the OK path with null arguments, which is why OK and Cancel take a nullable
            // sender and args.
            OK(null, null);
        }

        private void OK(object? sender, RoutedEventArgs? e)
        {
            // Setting DialogResult needs the window to have been opened with ShowDialog; otherwise
            // WPF throws.
            this.DialogResult = true;
            SelectedInfo = _model.OnOK();
            this.Close();
        }

        private void Cancel(object? sender, RoutedEventArgs? e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
