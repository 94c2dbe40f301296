/*
 * Start page of the wizard, with a recent-files group and buttons to open or create a project. Its
 * captions come from Resources and are reloaded on every language change. The history group's
 * height follows the centre area height reported through ServoEvents.CenterSizeChanged.
 */
using Servo.BaseTool.Events;
using Servo.BaseTool;
using System;
using System.Windows;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// FirstPage.xaml 的交互逻辑
    /// </summary>
    public partial class FirstPage : BaseUserCtrl
    {
        public FirstPage()
        {

            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;

        }

        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            // The height is set inside a callback queued on the application dispatcher, so the
            // change runs on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(() =>{ 
                  
                // Keeps 260 units for the rest of the page and never goes below 1. For example, a
                // height of 700 gives 440, and 200 gives 1.
                this.groupHistory.Height = Math.Max(1, e.HeightValue - 260); 
                    
            });
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.groupHistory.Header = Servo.Resources.Properties.Resources.LastOpenedFiles;
            this.groupProject.Header = Servo.Resources.Properties.Resources.Project;
            this.openPrj.Content = Servo.Resources.Properties.Resources.OpenProject;
            this.newPrj.Content = Servo.Resources.Properties.Resources.NewProject;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

        }

        public override void InitEvents()
        {

        }

        public override void DisposeEvents()
        {

        }
    }
}
