/*
 * Connection page of the wizard, bound to the shared WizardConnectViewModel instance. It sets its
 * four button captions from LanguageManager keys and refreshes them when the language changes.
 */
using Servo.BaseTool;
using ServoView.ViewModel.WizardViews;
using System;
using System.Windows;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardConnect.xaml 的交互逻辑
    /// </summary>
    public partial class WizardConnect : BaseUserCtrl
    {
        public WizardConnect()
        {
            InitializeComponent();
            this.DataContext= WizardConnectViewModel.Instance;
            this.InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            // The update runs on this control's dispatcher with a synchronous Invoke, so the
            // buttons are set on their own thread even if the event arrives elsewhere.
            this.Dispatcher.Invoke(() => {
                this.InitText();
            });
        }
        private void InitText()
        {
            this.btn1.Content = LanguageManager.Instance.GetResoucesString("EtherCatConfig");
            this.btn2.Content = LanguageManager.Instance.GetResoucesString("SerialConfig");
            this.btn3.Content = LanguageManager.Instance.GetResoucesString("AutoConnect");
            this.btn4.Content = LanguageManager.Instance.GetResoucesString("DisConnect");
        }
    }
}
