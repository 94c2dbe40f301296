/*
 * Shows digital input and output parameters in two grids, backed by a DigitIOViewModel read from
 * DataContext whenever it is needed. Loaded and Unloaded call InitParams and DisposeParams. The
 * base-class hooks InitEvents and DisposeEvents map to Init and DisposeData, and DisposeDatas
 * reuses DisposeEvents. Grid heights follow the center dock: they are recomputed on each center
 * size event and on ResetUI. Column and group captions are localized and refreshed on language
 * change.
 */
using Servo.BaseTool.Extended;
using Servo.ViewModel.ParamConfig;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Servo.BaseTool;
using Servo.Resources.Properties;
using Servo.BaseTool.Events;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// DigitIOConfig.xaml 的交互逻辑
    /// </summary>
    public partial class DigitIOConfig : BaseUserCtrl
    {
        public DigitIOConfig()
        {
            InitializeComponent();
            InitText();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;

            this.Unloaded += DigitIOConfig_Unloaded;
            this.Loaded += DigitIOConfig_Loaded;

            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
        }
        
        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            // The event's own size values are ignored. SetHeight is queued on the UI dispatcher
            // and rereads the height from CenterDoc when it runs.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SetHeight();
            });
        }

        private void DigitIOConfig_Loaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not a DigitIOViewModel the cast gives null, and the
            // null-conditional call makes loading a no-op.
            var viewModel = this.DataContext as DigitIOViewModel;
            viewModel?.InitParams();
        }

        private void SetHeight()
        {
            // Ninety units are kept for the rest of the layout. A dock 500 high gives grids 410
            // high. A dock 50 high would give -40, and Math.Max raises it to 1, because WPF
            // rejects a negative Height.
            var height = ViewHelper.CenterDoc.ActualHeight - 90;
            this.paramGrid1.Height = Math.Max(height, 1);
            this.paramGrid2.Height = Math.Max(height, 1);
        }

        private void DigitIOConfig_Unloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as DigitIOViewModel;
            viewModel?.DisposeParams();
        }

        public override void InitEvents()
        {
            var viewModel = this.DataContext as DigitIOViewModel;
            viewModel?.Init();
        }

        public override void DisposeEvents()
        {
            var viewModel = this.DataContext as DigitIOViewModel;
            viewModel?.DisposeData();
        }

        public override void DisposeDatas()
        {
            // Releasing data here is the same as detaching events, so both base-class hooks end in
            // the view model's DisposeData.
            this.DisposeEvents();
        }

        public override void ResetUI()
        {
            SetHeight();
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Headers row1 to row6 belong to the first grid and row21 to row26 to the second. The gop1
        /// and gop2 group boxes are labelled Input and Output.
        /// </summary>
        private void InitText()
        {
            this.row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            this.row2.Header = Servo.Resources.Properties.Resources.Name;
            this.row3.Header = Servo.Resources.Properties.Resources.SettedValue;
            this.row4.Header = Servo.Resources.Properties.Resources.Unit;
            this.row5.Header = Servo.Resources.Properties.Resources.MinValue;
            this.row6.Header = Servo.Resources.Properties.Resources.MaxValue;

            this.row21.Header = Servo.Resources.Properties.Resources.SerialNo;
            this.row22.Header = Servo.Resources.Properties.Resources.Name;
            this.row23.Header = Servo.Resources.Properties.Resources.SettedValue;
            this.row24.Header = Servo.Resources.Properties.Resources.Unit;
            this.row25.Header = Servo.Resources.Properties.Resources.MinValue;
            this.row26.Header = Servo.Resources.Properties.Resources.MaxValue;

            this.gop1.Header = Servo.Resources.Properties.Resources.Input;
            this.gop2.Header = Servo.Resources.Properties.Resources.Output;
        }

        /// <summary>
        /// Stores whether the view is shown in wizard mode as the view model's InitFlag. It does
        /// nothing when no DigitIOViewModel is bound.
        /// </summary>
        public void SetShowFlag(bool isWizard)
        {
            var viewModel = this.DataContext as DigitIOViewModel;
            if(viewModel != null)
            {
                viewModel.InitFlag = isWizard;
            }
        }
    }
}
