/*
 * A parameter view with two grids, grouped under speed and electrical headers, whose view model
 * comes from outside as LimitViewModel. Loaded and Unloaded start and release the model's
 * parameters, while the BaseUserCtrl overrides start and release its data, so the two pairs run
 * independently of each other. Both grid heights follow the central dock's height and are
 * recalculated on every CenterSizeChanged and on ResetUI. Column and group headers are localised
 * at construction and on each language change.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using Servo.ViewModel.ParamConfig;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// LimitConfig.xaml 的交互逻辑
    /// </summary>
    public partial class LimitConfig : BaseUserCtrl
    {
        public LimitConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            Loaded += LimitConfig_Loaded;
            Unloaded += LimitConfig_Unloaded;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
        }

        void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            // This is queued on the application dispatcher so the grid heights are set on the UI
            // thread, whatever thread raised the event.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetHeight();
            }));
        }

        private void SetHeight()
        {
            // Uses the dock's ActualHeight rather than the value carried by the event. Math.Max
            // keeps each height at 1 or more, so a small or not yet measured dock never yields a
            // negative Height, which WPF rejects. For example, 600 gives 510 and 50 gives 1.
            var height = ViewHelper.CenterDoc.ActualHeight - 90;

            paramGrid1.Height = Math.Max(height, 1);
            paramGrid2.Height = Math.Max(height, 1);
        }

        /// <summary>
        /// Unloaded and Loaded can fire many times in a control's life, for example when it leaves
        /// and re-enters the visual tree, so DisposeParams and InitParams may alternate repeatedly.
        /// </summary>
        private void LimitConfig_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is LimitViewModel viewModel)
            {
                viewModel.DisposeParams();
            }
        }

        private void LimitConfig_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is LimitViewModel viewModel)
            {
                viewModel.InitParams();
            }
        }

        public override void ResetUI()
        {
            SetHeight();
        }

        public override void InitEvents()
        {
            if (this.DataContext is LimitViewModel viewModel)
            {
                viewModel.InitData();
            }
        }

        public override void DisposeEvents()
        {
            if (this.DataContext is LimitViewModel viewModel)
            {
                viewModel.DisposeData();
            }
        }

        /// <summary>
        /// Disposing data and disposing events have the same effect here: both end in the view
        /// model's DisposeData.
        /// </summary>
        public override void DisposeDatas()
        {
            DisposeEvents();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Resource properties are read again on each call, so running this after a language change
        /// updates every column and group header in both grids.
        /// </summary>
        private void InitText()
        {
            row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            row2.Header = Servo.Resources.Properties.Resources.Name;
            row3.Header = Servo.Resources.Properties.Resources.SettedValue;
            row4.Header = Servo.Resources.Properties.Resources.Unit;
            row5.Header = Servo.Resources.Properties.Resources.MinValue;
            row6.Header = Servo.Resources.Properties.Resources.MaxValue;
            row21.Header = Servo.Resources.Properties.Resources.SerialNo;
            row22.Header = Servo.Resources.Properties.Resources.Name;
            row23.Header = Servo.Resources.Properties.Resources.SettedValue;
            row24.Header = Servo.Resources.Properties.Resources.Unit;
            row25.Header = Servo.Resources.Properties.Resources.MinValue;
            row26.Header = Servo.Resources.Properties.Resources.MaxValue;
            gop1.Header = Servo.Resources.Properties.Resources.Speed;
            gop2.Header = Servo.Resources.Properties.Resources.Electrical;
        }
    }
}
