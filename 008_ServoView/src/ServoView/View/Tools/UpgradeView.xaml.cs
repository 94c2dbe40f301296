/*
 * Window that shows upgrade progress in a progress bar and a description label, with a new
 * UpgradeViewModel as its data context. Each time it is activated it calls DisposeEvents on the
 * main window's status model and subscribes RefreshProcess to ServoEvents.ProcessChanged. When it
 * closes it re-initialises those status events and unsubscribes.
 */
using Microsoft.Win32;

using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.ViewModel;

using ServoView.ViewModel.ProjectViews;

using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.Tools
{
    /// <summary>
    /// UpgradeView.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradeView : Window
    {
        public UpgradeView()
        {
            InitializeComponent();
            DataContext = new UpgradeViewModel();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            processBar.Value = 0;
        }

        protected override void OnClosed(EventArgs e)
        {
            MainWindowModel.Instance.Status.InitEvents();
            ServoEvents.ProcessChanged -= RefreshProcess;
            base.OnClosed(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            MainWindowModel.Instance.Status.DisposeEvents();
            // Removing before adding keeps a single subscription, since OnActivated runs every
            // time the window regains focus.
            ServoEvents.ProcessChanged -= RefreshProcess;
            ServoEvents.ProcessChanged += RefreshProcess;
            base.OnActivated(e);
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
          
        }

        private void RefreshProcess(object sender, IntEventArgs e)
        {
            // Dispatcher.Invoke runs the update on the window's UI thread, so ProcessChanged can
            // be raised from any thread.
            Dispatcher.Invoke(() =>
            {
                // Values above 100 are clamped, so 130 shows as 100.
                processBar.Value = Math.Min(e.Value, 100);
            });
        }
        /// <summary>
        /// 更新进度条及进度描述
        /// </summary>
        public void SetDexAndProgressBar(string des,int val)
        {
            // Callers use this to set the description and the value in one UI-thread call. Unlike
            // RefreshProcess, the value is not clamped here.
            Dispatcher.Invoke(() =>
            { 
                lbl2.Content = des;//描述
                processBar.Value = val;//进度
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
