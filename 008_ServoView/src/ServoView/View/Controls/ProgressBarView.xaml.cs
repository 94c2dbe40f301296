/*
 * A progress window with a percentage bar fed by ServoEvents.ProcessChanged and an optional
 * caller-set description. Activation stops the main status model's events and subscribes the bar.
 * Closing unsubscribes the bar and restarts the status model's events, so the window takes over
 * progress reporting while it is in use.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.Controls
{
    /// <summary>
    /// ProgressBarView.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressBarView : Window
    {
        public ProgressBarView()
        {
            InitializeComponent();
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
            ServoEvents.ProcessChanged += RefreshProcess;
            base.OnActivated(e);
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            lbl1.Content = LanguageManager.Instance.GetResoucesString("当前进度:");
            Title = LanguageManager.Instance.GetResoucesString("进度条");
        }

        private void RefreshProcess(object? sender , IntEventArgs e)
        {

            // Dispatcher.Invoke runs the update on the UI thread, so the event may be raised from
            // another thread. Values above 100 are clamped, so 130 shows as 100.
            Dispatcher.Invoke(() =>
            {
                processBar.Value = Math.Min(e.Value, 100);
            });
        }


        /// <summary>
        /// 用户可以使用该方法刷新窗口的描述和进度条定制化显示的
        /// </summary>
        public void SetDexAndProgressBar(string des, int val)
        {
            // Unlike RefreshProcess, this does not clamp val, so the caller must pass a value
            // within the bar's range.
            Dispatcher.Invoke(() =>
            {
                lbl2.Content = des;
                processBar.Value = val;
            });
        }
    }
}
