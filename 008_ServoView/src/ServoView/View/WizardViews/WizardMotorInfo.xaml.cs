/*
 * Wizard page that hands its event lifecycle to the child control _line. InitEvents and
 * DisposeEvents call straight through to it, and DisposeDatas only disposes those events.
 */
using Servo.BaseTool;

using ServoView.View.ParamConfig;

using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardMotorInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WizardMotorInfo : BaseUserCtrl
    {
        public WizardMotorInfo()
        {
            InitializeComponent();

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {

        }

        public override void InitEvents()
        {
            _line.InitEvents();
        }

        public override void DisposeEvents()
        {
            _line.DisposeEvents();
        }

        /// <summary>
        /// Nothing beyond _line's events is released.
        /// </summary>
        public override void DisposeDatas()
        {
            DisposeEvents();
        }
    }
}
