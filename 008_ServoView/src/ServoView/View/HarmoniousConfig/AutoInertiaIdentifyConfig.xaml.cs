/*
 * Code-behind for a page bound to an AutoInertiaViewModel. It sizes its card view to the central
 * dock. The constructor subscribes to language and dock-size events and applies the current size
 * once. InitEvents and DisposeEvents start and stop the model's data through the base control
 * hooks. DisposeDatas unsubscribes both events before releasing the model, so the page stops
 * reacting once it is disposed.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// AutoInertiaIdentifyConfig.xaml 的交互逻辑
    /// </summary>
    public partial class AutoInertiaIdentifyConfig : BaseUserCtrl
    {
        public AutoInertiaIdentifyConfig()
        {
            InitializeComponent();
            InitText();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            var size = ViewHelper.CenterDoc.RenderSize;
            // Sizes the card view from the dock's current size before any size event arrives,
            // passing the dock height less 35 as the available height.
            Dock_SizeChanged(null, new SizeEventArgs(0, 0, size.Width, size.Height - 35));
        }

        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            // Posted through the dispatcher so the height is set on the UI thread; with
            // HeightValue 700 the card view gets 460.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                this.cardView.SafeHeight(e.HeightValue - 240);
            }, null);
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        void InitText()
        {
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var select = e.OriginalSource as TabControl;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed event handled so a combo box selection change stops bubbling to
            // enclosing selectors such as the tab control.
            e.Handled = true;
        }

        public override void InitEvents()
        {
            // Acts only when the DataContext is an AutoInertiaViewModel; a null or other context
            // is ignored.
            if (this.DataContext is not null && this.DataContext is AutoInertiaViewModel model)
                model.InitData();
        }

        public override void DisposeEvents()
        {
            if (this.DataContext is not null && this.DataContext is AutoInertiaViewModel model)
                model.DisposeData();
        }

        public override void DisposeDatas()
        {
            LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged -= Dock_SizeChanged;
            DisposeEvents();
        }
    }
}
