/*
 * A three-step modal wizard that collects the data for a new motor. All three pages share one
 * NewMotorMainViewModel as their DataContext, and _curIndex selects the single page shown in
 * skContent. Next checks the first page for empty text boxes and for a name already in use, then
 * moves forward. On reaching the last page, the Next button's caption becomes OK and UpdatePage3
 * is called. Pressing OK writes page 3, builds NewInfo from the model's parameter lists, disposes
 * the model and closes with DialogResult true. Cancel disposes the model and closes with false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Project;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using ServoView.ViewModel.WizardViews;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ServoView.View.ParamConfig
{
    public partial class NewMotorMain:Window
    {
        private Servo.ViewModel.ParamConfig.NewMotorMainViewModel _model=null!;
        /// <summary>
        /// Index of the shown page, from 0 to _pages.Count - 1 (0 to 2 with three pages).
        /// </summary>
        int _curIndex=0;

        List<BaseUserCtrl> _pages = new List<BaseUserCtrl> { };
        /// <summary>
        /// Names passed in by the caller; the name from the first page must not match any of them.
        /// </summary>
        List<string> names;
        /// <summary>
        /// Stays null unless the dialog ends through OK, so callers should read it only after
        /// DialogResult is true.
        /// </summary>
        public Servo.Project.Utility.NewMotorInfo? NewInfo = null;
        public NewMotorMain(List<string> existedNames)
        {
            // 加载XAML并连接事件
            this.InitializeComponent();
            // 初始化页面集合
            _pages.Add(new AddMotorPage1());
            _pages.Add(new AddMotorPage2());
            _pages.Add(new AddMotorPage3());
            // 显示第一个子页面...
            this.skContent.Children.Clear();
            this.skContent.Children.Add(_pages[0]); // 显示第一个子页面
            this.Title =LanguageManager.Instance.GetResoucesString(_pages[0].SubTitle);
            _model = new Servo.ViewModel.ParamConfig.NewMotorMainViewModel();
            this.DataContext = _model;
            names = existedNames;
            // Every page binds to the same model, so values entered on one page are kept when
            // moving back and forth.
            _pages.ForEach(x => x.DataContext = _model);
            this.btnCancel.Content = Servo.Resources.Properties.Resources.TxtCancl;
            this.btnBack.IsEnabled = false;
            this.btnBack.Content = Servo.Resources.Properties.Resources.LastStep;
            this.btnNext.Content = Servo.Resources.Properties.Resources.NextStep;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // The index is decremented before the bounds check; Back is disabled at index 0, so it
            // cannot normally go below 0.
            _curIndex--;
            if (_curIndex>=0 && _curIndex < _pages.Count)
            {
                this.skContent.Children.Clear();
                this.skContent.Children.Add(_pages[_curIndex]);
                this.Title =LanguageManager.Instance.GetResoucesString( _pages[_curIndex].SubTitle);
            }
            // Leaving the last page puts back the Next caption, which ends the OK mode that
            // btnNext_Click tests for.
            this.btnNext.Content = Servo.Resources.Properties.Resources.NextStep;
            if (_curIndex==0)
            {
                this.btnBack.IsEnabled=false;
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The button caption serves as the mode flag: it equals TxtOK only after the last page
            // has been reached.
            if (this.btnNext.Content.ToString() == Servo.Resources.Properties.Resources.TxtOK)
            {
                // The motor name is the ShowValue of the first page-1 parameter, or empty if page
                // 1 has no parameters.
                var defaultName = _model.ParametersPage1.Count > 0 ? _model.ParametersPage1[0].ShowValue : string.Empty;
                // If WritePage3 fails, the dialog stays open and NewInfo is not created.
                if (!_model.WritePage3())
                {
                    return;
                }
                NewInfo = new Servo.Project.Utility.NewMotorInfo();
                NewInfo.Name = defaultName;
                // Each list is converted item by item through ShowMotorInfo.GetParaItem on its
                // RealPara.
                NewInfo.Page1 = _model.ParametersPage1.Select(x => ShowMotorInfo.GetParaItem(x.RealPara)).ToList();
                NewInfo.EncoderType= ShowMotorInfo.GetParaItem(_model.GetRealItem());
                NewInfo.Page2 = _model.ParametersPage2.Select(x => ShowMotorInfo.GetParaItem(x.RealPara)).ToList();
                NewInfo.PageDDR = _model.ParametersPageDDR.Select(x => ShowMotorInfo.GetParaItem(x.RealPara)).ToList();
                NewInfo.Page2PA05To10 = _model.ShowPA05To10.Select(x => ShowMotorInfo.GetParaItem(x.RealPara)).ToList();
                // From page 3, only the parameter numbered P0-69.1 is carried over; if it is
                // absent, nothing is added.
                var singlePA69_1 = _model.ParametersPage3.FirstOrDefault(x => x.RealPara?.SerialNumber == "P0-69.1");
                if (singlePA69_1 != null) { NewInfo.Page3Params.Add(ShowMotorInfo.GetParaItem(singlePA69_1.RealPara!)); }
                // With no current project, the ?? false treats the setup as non-DDR and skips
                // PA-23.0.
                if (ProjectManager.Instance.CurrentProject?.IsDDR ?? false)
                {
                    var paVal = ProjectManager.Instance.CurrentProject.GetFormVal("PA-23.0");
                    if (paVal != null) {
                        NewInfo.SpecialParams.Add(new ServoParaVal("PA-23.0",paVal.Value));
                    }
                }
                _model.Dispose();
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                if (_curIndex==0)
                {
                    // Only the first page is validated; later pages advance without any checks.
                    if (!ValidateInputs(_pages[0]))
                    {
                        return;
                    }
                    var defaultName = _model.ParametersPage1.Count > 0 ? _model.ParametersPage1[0].ShowValue : string.Empty;
                    // List Contains uses exact, case-sensitive string equality, so an existing
                    // "M1" blocks "M1" but not "m1".
                    if (names.Contains(defaultName))
                    {
                        CustomView.Message.Show(Servo.BaseTool.LanguageManager.Instance.GetResoucesString("电机名称已存在,请修改"));
                        return;
                    }
                }
                _curIndex++;
                if (_curIndex >= 0 && _curIndex < _pages.Count)
                {
                    this.skContent.Children.Clear();
                    this.skContent.Children.Add(_pages[_curIndex]);
                    this.Title = LanguageManager.Instance.GetResoucesString(_pages[_curIndex].SubTitle);
                }
                this.btnBack.IsEnabled = true;
                // Reaching index 2 of 3 switches the caption to OK; UpdatePage3 runs each time
                // page 3 is entered.
                if (_curIndex == _pages.Count - 1)
                {
                    this.btnNext.Content = Servo.Resources.Properties.Resources.TxtOK;
                    _model.UpdatePage3();
                }
            }
        }
        bool ValidateInputs(UserControl c1)
        {
            bool result = true;
            foreach (var txtBox in FindAllTextBoxes(c1))
            {
                // Every text box is visited rather than stopping at the first failure, so all
                // empty, enabled and visible boxes are outlined in red together.
                if (txtBox.IsEnabled &&txtBox.Visibility==Visibility.Visible && string.IsNullOrEmpty(txtBox.Text))
                {
                    txtBox.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 0, 0));
                    result = false; // 任意空值则验证失败
                }
                else
                {
                    // Boxes that pass get a light gray border, which clears red marking left by an
                    // earlier attempt.
                    txtBox.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 211, 211, 211));
                }
            }
            return result; // 所有文本框均不为空
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _model.Dispose();
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// A recursive depth-first walk of the visual tree that yields text boxes at any depth;
        /// VisualTreeHelper sees only visuals that have been created, so the page must already be
        /// displayed.
        /// </summary>
        public static IEnumerable<TextBox> FindAllTextBoxes(DependencyObject? obj)
        {
            if (obj == null) yield break;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is TextBox textBox) yield return textBox;

                foreach (var descendant in FindAllTextBoxes(child))
                    yield return descendant;
            }
        }
    }
}
