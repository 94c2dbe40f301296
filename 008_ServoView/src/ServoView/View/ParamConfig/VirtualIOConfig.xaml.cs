/*
 * Code-behind for the virtual I/O parameter view, which labels its speed and torque groups and
 * hands data work to a VirtualIOViewModel found in its DataContext. Label text is set at
 * construction and set again whenever the language changes. The two groups start hidden behind a
 * tip text, and they swap with that tip whenever the authority-level event reports a new value.
 * Loading and unloading the control start and release the view model's parameters, while the
 * BaseUserCtrl overrides start and release its wider data. Each of these calls does nothing when
 * the DataContext is not a VirtualIOViewModel.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Resources.Properties;
using Servo.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// VirtualIOConfig.xaml 的交互逻辑
    /// </summary>
    public partial class VirtualIOConfig : BaseUserCtrl
    {
        public VirtualIOConfig()
        {
            InitializeComponent();
            this.InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            // Starts in the restricted state: only an AuthorityLevelChanged event carrying true
            // shows the groups, so the tip stays visible until such an event arrives.
            _speedGroup.Visibility = Visibility.Collapsed;
            _turqueGroup.Visibility = Visibility.Collapsed;
            _txtTip.Visibility = Visibility.Visible;
            ServoEvents.AuthorityLevelChanged += (s, e) =>
            {
                _speedGroup.Visibility = e.Value ? Visibility.Visible : Visibility.Collapsed;
                _turqueGroup.Visibility = e.Value ? Visibility.Visible : Visibility.Collapsed;
                _txtTip.Visibility = e.Value ? Visibility.Collapsed : Visibility.Visible;
            };

            this.Loaded += VirtualIOConfig_Loaded;
            this.Unloaded += VirtualIOConfig_Unloaded;
        }



        /// <summary>
        /// Pairs with VirtualIOConfig_Loaded: each load calls InitParams and each unload calls
        /// DisposeParams, so a control that is added to the tree again sets up its parameters
        /// again.
        /// </summary>
        private void VirtualIOConfig_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is VirtualIOViewModel md)
            {
                md.DisposeParams();
            }
        }

        private void VirtualIOConfig_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is VirtualIOViewModel md)
            {
                md.InitParams();
            }
        }

        public override void InitEvents()
        {
            if (this.DataContext is VirtualIOViewModel md)
            {
                md.Init();
            }
        }

        public override void DisposeEvents()
        {
            if (this.DataContext is VirtualIOViewModel md)
            {
                md.DisposeData();
            }
        }

        /// <summary>
        /// Data teardown is the same as event teardown here, so DisposeData on the view model runs
        /// through either entry point.
        /// </summary>
        public override void DisposeDatas()
        {
            this.DisposeEvents();
        }

        private  void Instance_LanguageChanged(object? sender, EventArgs e)
        { this.InitText(); }

        private void InitText()
        {
            _speedGroup.Header= Servo.Resources.Properties.Resources.Speed;
            tb1.Text = Servo.Resources.Properties.Resources.Input;
            tb2.Text = LanguageManager.Instance.GetResoucesString("死区");
            tb3.Text = LanguageManager.Instance.GetResoucesString("滤波");
            tb4.Text = Servo.Resources.Properties.Resources.Gain;
            tb5.Text = Servo.Resources.Properties.Resources.Direct;
            tb6.Text = LanguageManager.Instance.GetResoucesString("模拟偏移校正");
            _turqueGroup.Header=Servo.Resources.Properties.Resources.Torque;
            tb7.Text = Servo.Resources.Properties.Resources.Input;
            tb8.Text = LanguageManager.Instance.GetResoucesString("死区");
            tb9.Text = LanguageManager.Instance.GetResoucesString("滤波");
            tb10.Text = Servo.Resources.Properties.Resources.Gain;
            tb11.Text = Servo.Resources.Properties.Resources.Direct;
            tb12.Text = LanguageManager.Instance.GetResoucesString("模拟偏移校正");
            _txtTip.Text = LanguageManager.Instance.GetResoucesString("不支持该功能");
        }
    }
}
