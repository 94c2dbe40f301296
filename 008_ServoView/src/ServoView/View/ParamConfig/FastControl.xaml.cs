/*
 * Code-behind for a parameter panel whose view model is supplied from outside as its DataContext.
 * The BaseUserCtrl lifecycle overrides pass calls on to FastControlViewModel only when the
 * DataContext is that type, and do nothing otherwise. Captions are set from language resources at
 * construction and again on every language change, and the list height follows the size of the
 * centre area.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// FastControl.xaml 的交互逻辑
    /// </summary>
    public partial class FastControl : BaseUserCtrl
    {
        public FastControl()
        {
            InitializeComponent();
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            rb1.Content = LanguageManager.Instance.GetResoucesString(@"内部转矩模式");
            rb2.Content = LanguageManager.Instance.GetResoucesString("内部速度模式");
            chk1.Content = LanguageManager.Instance.GetResoucesString("自动调整无效,手动调节增益");
            btn1.Content = Servo.Resources.Properties.Resources.Write;
        }
        public override void InitEvents()
        {
            if (DataContext is FastControlViewModel viewModel)
            {
                viewModel.Init();
            }
        }

        public override void DisposeEvents()
        {
            if (DataContext is FastControlViewModel viewModel)
            {
                viewModel.Dispose();
            }
        }

        /// <summary>
        /// Disposing data and disposing events have the same effect here: both end in the view
        /// model's Dispose.
        /// </summary>
        public override void DisposeDatas()
        {
            DisposeEvents();
        }

        public override void initDatas()
        {
            if (DataContext is FastControlViewModel viewModel)
            {
                viewModel.InitDatas();
            }

        }

        void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            // This is queued on the application dispatcher so the resize runs on the UI thread,
            // whatever thread raised the event. The list is 115 less than the reported height: for
            // example, 600 gives 485.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                listView.SafeHeight(e.HeightValue - 115);
            }));
        }
    }
}
