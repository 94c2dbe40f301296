/*
 * Control-type page of the wizard, which hands its work to its own WizardControlTypeViewModel.
 * Parameters are set up on Loaded and released on Unloaded. initDatas loads the data each time the
 * page is shown, and InitType passes on the type chosen on the previous page.
 */
using Servo.BaseTool;
using ServoView.ViewModel.WizardViews;
using System;
using System.Windows;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardControlType.xaml 的交互逻辑
    /// </summary>
    public partial class WizardControlType : BaseUserCtrl
    {
        public WizardControlType()
        {
            InitializeComponent();
            _model = new WizardControlTypeViewModel();
            this.DataContext = _model;
            this.Loaded += WizardControlType_Loaded;
            this.Unloaded += WizardControlType_Unloaded;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            // The header texts are passed as keys to LanguageManager and are re-read on each
            // language change.
            this.gop1.Header =LanguageManager.Instance.GetResoucesString("控制模式");
            this.gop2.Header = LanguageManager.Instance.GetResoucesString("脉冲类型");
        }

        private void WizardControlType_Unloaded(object sender, RoutedEventArgs e)
        {
            // Each unload releases the parameters, so a page shown again is set up again by the
            // next Loaded.
            _model.DisposeParams();
        }

        private void WizardControlType_Loaded(object sender, RoutedEventArgs e)
        {
            _model.InitParams();
        }

        private ServoView.ViewModel.WizardViews.WizardControlTypeViewModel _model;
        public override void initDatas()
        {
            _model.InitData();
        }

        /// <summary>
        /// Can be called before the page is loaded, because the view model is created in the
        /// constructor.
        /// </summary>
        public void InitType(int type)
        {
            _model.InitType(type);
        }
    }
}
