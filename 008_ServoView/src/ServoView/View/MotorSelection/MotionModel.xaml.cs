/*
 * User control for editing a motion profile in a data grid. It creates a MotionModelViewModel
 * around the chart control, binds it as DataContext, and reshapes the layout whenever the view
 * model raises ShowTimeChanged. When time is shown, the cat and cdt widths and the sat and sdt
 * grid columns take an equal star share, msc and lsc become read-only and apc editable. Otherwise
 * those four widths collapse to zero pixels and the editing rights swap. Captions reload on every
 * language change, and Ctrl+C, Ctrl+X, Ctrl+V and Delete in the grid go to the view model's
 * commands.
 */
using System.Windows.Controls;
using Servo.BaseTool;
using ServoView.View.Controls;
using Servo.ViewModel.MotorSelection;
using System;
using System.Windows;
using System.Windows.Input;

namespace ServoView.View.MotorSelection
{
    /// <summary>
    /// MotionModel.xaml 的交互逻辑
    /// </summary>
    public partial class MotionModel : BaseUserCtrl
    {
        public MotionModelViewModel Model;

        public MotionModel()
        {
            InitializeComponent();
            // The view model exists before the ShowTimeChanged handler is attached, which needs it
            // to subscribe.
            Model = new MotionModelViewModel(chart);
            DataContext = Model;
            Model.ShowTimeChanged += (s, e) =>
            {
                // 1* shares free space in proportion with other star-sized entries, while a width
                // of 0 pixels hides an entry but keeps it in the layout. Toggling back therefore
                // restores it without rebuilding anything.
                if (Model.IsShowTime == Visibility.Visible)
                {
                    cat.Width = new GridLength(1,GridUnitType.Star);
                    cdt.Width = new GridLength(1,GridUnitType.Star);
                    sat.Width = new(1, DataGridLengthUnitType.Star);
                    sdt.Width = new(1, DataGridLengthUnitType.Star);
                    msc.IsReadOnly = true;
                    lsc.IsReadOnly = true;
                    apc.IsReadOnly = false;
                }
                else
                {
                    cat.Width = new GridLength(0, GridUnitType.Pixel);
                    cdt.Width = new GridLength(0, GridUnitType.Pixel);
                    sat.Width = new(0, DataGridLengthUnitType.Pixel);
                    sdt.Width = new(0, DataGridLengthUnitType.Pixel);
                    msc.IsReadOnly = false;
                    lsc.IsReadOnly = false;
                    apc.IsReadOnly = true;
                }
            };
            InitText();
            // Captions are set once here and again on each language change, so every label and
            // button follows the current language.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            tb1.Text = LanguageManager.Instance.GetResoucesString("输入方式");
            btn1.Content = LanguageManager.Instance.GetResoucesString("添加");
            btn2.Content = LanguageManager.Instance.GetResoucesString("插入");
            btn3.Content = LanguageManager.Instance.GetResoucesString("删除");
            btn4.Content = LanguageManager.Instance.GetResoucesString("清空");
            btn5.Content = LanguageManager.Instance.GetResoucesString("上移");
            btn6.Content = LanguageManager.Instance.GetResoucesString("下移");
            btn7.Content = LanguageManager.Instance.GetResoucesString("剪切");
            btn8.Content = LanguageManager.Instance.GetResoucesString("复制");
            btn9.Content = LanguageManager.Instance.GetResoucesString("粘贴");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("总时间");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("时间间隔");
            lbl3.Content = LanguageManager.Instance.GetResoucesString("电机转速");
            lbl4.Content = LanguageManager.Instance.GetResoucesString("负载速度");
            lbl5.Content = LanguageManager.Instance.GetResoucesString("负载角速度");
            lbl6.Content = LanguageManager.Instance.GetResoucesString("绝对位置");
            lbl7.Content = LanguageManager.Instance.GetResoucesString("绝对角度");
            lbl8.Content = LanguageManager.Instance.GetResoucesString("加速时间");
            lbl9.Content = LanguageManager.Instance.GetResoucesString("减速时间");
            lbl10.Content = LanguageManager.Instance.GetResoucesString("加速度");
            lbl11.Content = LanguageManager.Instance.GetResoucesString("角加速度");
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+C and similar combinations fall
            // through. The copy, cut and paste branches leave e.Handled false, so the key event
            // continues on to the grid.
            if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Model.CopyCommand.Execute(this);
                return;
            }
            if (e.Key == Key.X && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Model.CutCommand.Execute(this);
                return;
            }
            if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Model.PasteCommand.Execute(this);
                return;
            }
            // Delete is checked with no modifier test, so it fires with any modifiers. Inside a
            // cell's text box the key is left to the editor; otherwise e.Handled is set so the
            // grid does not delete rows a second time.
            if (e.Key == Key.Delete && !(e.OriginalSource is System.Windows.Controls.Primitives.TextBoxBase))
            {
                Model.DelCommand.Execute(this);
                e.Handled = true;
            }
        }
    }
}
