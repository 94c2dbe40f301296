/*
 * Code-behind for a tuning page that sizes its data grid to the central dock and localizes its
 * buttons, labels and column headers. Subscriptions are made in the constructor, dropped on
 * Unloaded and re-made on Loaded. A page removed from and returned to the visual tree therefore
 * keeps one handler for each event. Loaded also refreshes the text and applies the current dock
 * size. The wizard flag only changes the grid height calculation.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Windows;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// AutoRegulate.xaml 的交互逻辑
    /// </summary>
    public partial class AutoRegulate : BaseUserCtrl
    {
        /// <summary>
        /// Taken from isWizard; when true, 80 more pixels are taken off the grid height.
        /// </summary>
        private bool _sizeFlag = false;
        public AutoRegulate(bool isWizard = false)
        {
            _sizeFlag = isWizard;
            InitializeComponent();
            InitText();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            Loaded += AutoRegulate_Loaded;
            Unloaded += AutoRegulate_Unloaded;
        }

        private void AutoRegulate_Unloaded(object sender, RoutedEventArgs e)
        {
            LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged -= Dock_SizeChanged;
        }

        private void AutoRegulate_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription, because the constructor has
            // already subscribed before the first Loaded.
            LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged -= Dock_SizeChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            InitText();
            var size = ViewHelper.CenterDoc.RenderSize;
            // Applies the dock's current size at once, passing its height less 35.
            Dock_SizeChanged(null, new SizeEventArgs(0, 0, size.Width, size.Height - 35));
        }

        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // The height is the dock height minus 185, and minus 80 more in wizard mode,
                // floored at 1. A 600 height gives 415, or 335 in wizard mode; 200 in wizard mode
                // gives 1.
                this.dg1.SafeHeight(Math.Max(e.HeightValue - 185 - (_sizeFlag ? 80 : 0), 1));
            }, null);
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        void InitText()
        {
            this.btn2.Content = LanguageManager.Instance.GetResoucesString("开始整定");
            this.btn3.Content = LanguageManager.Instance.GetResoucesString("退出整定");
            this.lbl8.Content = LanguageManager.Instance.GetResoucesString("状态寄存器") + ":";
            this.lbl9.Content = LanguageManager.Instance.GetResoucesString("当前状态") + ":";
            this.col1.Header = LanguageManager.Instance.GetResoucesString("更新参数");
            this.col2.Header = Servo.Resources.Properties.Resources.Numic;
        }
    }
}
