/*
 * A direction-setting control whose two radio buttons take their captions from the
 * ForwardDirection and ReverseDirection resources and are bound to a MotorDirectionViewModel. The
 * base class's lifecycle calls are passed to the model: InitEvents goes to InitData, and
 * DisposeEvents and DisposeDatas go to DisposeData. The file also defines a validation rule that
 * fails any value that is not a non-empty string.
 */
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows.Controls;
namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// MotorDirection.xaml 的交互逻辑
    /// </summary>
    public partial class MotorDirection : BaseUserCtrl
    {
        private MotorDirectionViewModel _model=null!;
        public MotorDirection()
        {
            InitializeComponent();
            // rb1 and rb2 exist only after InitializeComponent, so the captions are set here and
            // then set again on each LanguageChanged.
            InitText();
            Servo.BaseTool.LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            _model = new MotorDirectionViewModel();
            this.DataContext = _model;
        }

        public override void InitEvents()
        {
            _model.InitData();
        }
        public override void DisposeEvents()
        {
            _model.DisposeData();
        }

        public override void DisposeDatas()
        {
            // Disposing data here only runs the same teardown as DisposeEvents.
            DisposeEvents();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.rb1.Content = Servo.Resources.Properties.Resources.ForwardDirection;
            this.rb2.Content = Servo.Resources.Properties.Resources.ReverseDirection;
        }
    }
    public class NotNullValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object? value, System.Globalization.CultureInfo cultureInfo)
        {
            // value as string yields null for any non-string value, so numbers and other objects
            // fail just like null or "".
            if (string.IsNullOrEmpty(value as string))
            {
                return new ValidationResult(false, "TextBox cannot be empty");
            } else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}
