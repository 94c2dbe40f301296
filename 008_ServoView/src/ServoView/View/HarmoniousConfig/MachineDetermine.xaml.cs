/*
 * Dialog window for setting up a measurement. The constructor passes the caller's config and clear
 * callback to a view model taken from a static member, sets localized captions and sets them again
 * whenever the language changes. On load the window binds to the model, subscribes to its close
 * request, and prepares and reads history settings before clearing channels. On unload it resets
 * the model, calls the restore methods on both objects and drops the close subscription. A close
 * request from the model sets the dialog result.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Resources.Properties;
using ServoView.ViewModel.HarmoniousConfig;
using ServoView.ViewModel.OscillogramConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// MachineDetermine.xaml 的交互逻辑
    /// </summary>
    public partial class MachineDetermine : Window
    {
        HistoryConfig _config = new HistoryConfig();
        /// <summary>
        /// This model comes from a static member rather than being created per window, so its
        /// CloseEvent handlers are removed on unload.
        /// </summary>
        MachineDetermineViewModel _model = MachineDetermineViewModel.Inatance;
        public MachineDetermine(ref MechanicalProConfig config,Action clearFunc)
        {
            InitializeComponent();
            _model.InitData(ref config, clearFunc);
            this.Loaded += MachineDetermine_Loaded;
            this.Unloaded += MachineDetermine_Unloaded;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.Title = LanguageManager.Instance.GetResoucesString("测定");
            gop1.Header = LanguageManager.Instance.GetResoucesString("条件");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("测定轴");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("采样间隔");
            lbl3.Content = LanguageManager.Instance.GetResoucesString("起始频率(hz)");
            lbl4.Content = LanguageManager.Instance.GetResoucesString("终止频率(hz)");
            lbl5.Text = LanguageManager.Instance.GetResoucesString("信号增幅(");
            lbl6.Content = LanguageManager.Instance.GetResoucesString("总时间(ms)");
            gop2.Header = LanguageManager.Instance.GetResoucesString("模式");
            rb1.Content = LanguageManager.Instance.GetResoucesString("速度闭环");
            rb2.Content = LanguageManager.Instance.GetResoucesString("电流闭环");
            rb3.Content = LanguageManager.Instance.GetResoucesString("机械特性");
            gop3.Header = LanguageManager.Instance.GetResoucesString("操作及状态");
            tb1.Content = Servo.Resources.Properties.Resources.EnableConfig;
        }

        /// <summary>
        /// Runs on each Loaded event, so the steps below may happen more than once per window.
        /// </summary>
        private void MachineDetermine_Loaded(object sender, EventArgs e)
        {
            this.DataContext = _model;
            // Removing before adding keeps Close subscribed once even if Loaded fires again.
            _model.CloseEvent -= Close;
            _model.CloseEvent += Close;
            _config.InitHistoryConfig();
            _config.ReadHistoryConfig();
            // Runs after the history config has been read, so the model receives the loaded values
            // before the channels are cleared.
            _model.InitHistoryConfig();
            _config.ClearChannel();
        }

        private void MachineDetermine_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The model is reset before either restore call runs.
            _model.ResetForClose();
            _config.RestoreHistoryConfig();
            _model.RestoreHistoryConfig();
            _model.CloseEvent -= Close;
        }

        private void Close(object sender, BoolEventArgs e)
        {
            // Marshals to the UI thread, since CloseEvent may be raised from another thread.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                this.DialogResult = e.Value;
                this.Close();
            });
        }
    }
}
