/*
 * Code-behind for the connection dialog, bound to the shared MainConnectViewModel.Instance, which
 * runs Init once the window has loaded. Each close raises ProcessChanged with -1. A true
 * DialogResult comes from confirm or from a successful offline start, or it is forced when the
 * closing handler finds a running project whose parameters are not loaded. That result triggers
 * InitParams, a blocking wait for ParamsLoaded and then a virtual click on the WizardDrive menu
 * entry.
 */
using MaterialDesignThemes.Wpf;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Servo.ViewModel;

namespace ServoView.View.SerialConnConfig
{
    /// <summary>
    /// MainConnectView.xaml 的交互逻辑
    /// </summary>
    public partial class MainConnectView
    {
        MainConnectViewModel _viewModel = MainConnectViewModel.Instance;
        public MainConnectView()
        {
            InitializeComponent();
            this.DataContext = _viewModel;
            this.Title = Servo.Resources.Properties.Resources.Connect;

            this.Loaded += (s, e) =>
            {
                _viewModel.Init();
            };
            Closing += (s, e) =>
            {
                ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(-1));
                // A window closed without a button, with DialogResult still null, is treated as
                // confirmed while the current project runs but has not loaded its parameters.
                if (DialogResult == null)
                    if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
                        if (ProjectManager.Instance.CurrentProject?.ParamsLoaded != true)
                            DialogResult = true;

                if (DialogResult == true)
                {
                    _viewModel.InitParams();
                    // 等待参数初始化完成
                    int counter = 0;
                    // Polls every 100 ms for at most 100 rounds, about 10 seconds, on the UI
                    // thread. The WizardDrive click happens even when the wait runs out.
                    while (ProjectManager.Instance.CurrentProject?.ParamsLoaded != true && counter < 100)
                    {
                        Thread.Sleep(100);
                        counter++;
                    }
                    ViewHelper.LeftMenu.VirtualClick("WizardDrive", true);
                }
            };
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        

        private void Comfirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void StartOffLine_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.StartOffline()== true)
            {
                DialogResult= true;
                Close();
            }
        }
    }
}
