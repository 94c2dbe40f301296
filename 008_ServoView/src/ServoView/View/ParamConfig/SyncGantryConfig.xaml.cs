/*
 * A gantry setup page that shows a gantry picture and localized group headers. It uses a
 * VirtualIOViewModel as its DataContext. Loading and unloading call InitParams and DisposeParams.
 * The BaseUserCtrl lifecycle calls Init through InitEvents and DisposeData through DisposeEvents.
 * If the DataContext is any other type, all four hooks do nothing.
 */
using Servo.BaseTool;
using Servo.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// SyncGantryConfig.xaml 的交互逻辑
    /// </summary>
    public partial class SyncGantryConfig : BaseUserCtrl
    {
        /// <summary>
        /// Built once per type from ConstValue.PathPicture; new Uri needs this to form an absolute
        /// path, otherwise it throws.
        /// </summary>
        private static string Image = string.Format("{0}\\Gantry.png", ConstValue.PathPicture);
        public SyncGantryConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            _img.Source = new BitmapImage(new Uri(SyncGantryConfig.Image));

            // Loaded and Unloaded can fire more than once, for example when the control is moved
            // within the tree, so InitParams and DisposeParams may run repeatedly.
            this.Loaded += VirtualIOConfig_Loaded;
            this.Unloaded += VirtualIOConfig_Unloaded;
        }

        private void VirtualIOConfig_Unloaded(object? sender, RoutedEventArgs e)
        {
            if (this.DataContext is VirtualIOViewModel viewModel)
            {
                viewModel.DisposeParams();
            }
        }

        private void VirtualIOConfig_Loaded(object? sender, RoutedEventArgs e)
        {
            if (this.DataContext is VirtualIOViewModel viewModel)
            {
                viewModel.InitParams();
            }
        }

        public override void InitEvents()
        {
            if (this.DataContext is VirtualIOViewModel viewModel)
            {
                viewModel.Init();
            }
        }
        public override void DisposeEvents()
        {
            if (this.DataContext is VirtualIOViewModel viewModel)
            {
                viewModel.DisposeData();
            }
        }
        /// <summary>
        /// Data cleanup is routed through DisposeEvents, so both end in the view model's
        /// DisposeData.
        /// </summary>
        public override void DisposeDatas()
        {
            this.DisposeEvents();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            this.InitText();
        }
        private void InitText()
        {
            this.gop1.Header = LanguageManager.Instance.GetResoucesString("主轴");
            this.gop2.Header = LanguageManager.Instance.GetResoucesString("差值轴");
            this.gop3.Header = LanguageManager.Instance.GetResoucesString("龙门类型");
        }
    }
}
