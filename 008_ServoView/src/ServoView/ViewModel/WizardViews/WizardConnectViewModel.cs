/*
 * Connection-wizard version of MainConnectViewModel, shared through the static Instance. Its
 * auto-connect marks the view as busy, makes sure a project exists, and passes
 * ProjectManager.AutoConnect a callback. That callback reads the device info and refreshes the
 * form, then on the UI thread clears the busy state and loads parameters once connected. Manual
 * port configuration and network scans also load parameters after the base work when the project
 * is running.
 */
using CustomView;
using Servo.Project;
using Conn;
using Servo.BaseTool;
using Servo.ViewModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Servo.Resources.Properties;
using Message = CustomView.Message;

namespace ServoView.ViewModel.WizardViews
{
    public class WizardConnectViewModel : MainConnectViewModel
    {
        public static WizardConnectViewModel Instance = new WizardConnectViewModel();
        public override void AutoConnect()
        {
            _isConnecting = true;
            RaisePropertyChanged("CanAutoConnect");
            RaisePropertyChanged("Connected");
            // Makes WPF query CanExecute again, so commands bound to the connecting state update
            // right away.
            CommandManager.InvalidateRequerySuggested();
            if (ProjectManager.Instance.CurrentProject == null)
            {
                ProjectManager.Instance.NewProject();
            }
            TipInfo = string.Empty;
            ProjectManager.Instance.AutoConnect(ServoAxisType, () =>
            {
                ProjectManager.Instance.CurrentProject?.GetDeviceInfo();
                this.InitForm();
                // A blank servo type means the device info could not be read. The failure message
                // is shown, but the busy state is still cleared below.
                if (string.IsNullOrWhiteSpace(ProjectManager.Instance.CurrentProject?.DeviceInfo.Servotype))
                {
                    Message.Show(Resources.GetDeviceInfoFailed);
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _isConnecting = false;
                    RaisePropertyChanged("CanAutoConnect");
                    RaisePropertyChanged("Connected");
                    if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
                    {
                        InitParams();
                        // A tip set during the connection is kept. Otherwise the EtherNet or
                        // serial connected text is chosen from the connection type.
                        if (string.IsNullOrWhiteSpace(TipInfo))
                        {
                            TipInfo = ProjectManager.Instance.CurrentProject.ConnManager.ConnectionType == ConnectType.EtherNet ? LanguageManager.Instance.GetResoucesString("网络已连接") : LanguageManager.Instance.GetResoucesString("串口已连接");
                        }
                    }
                });
            });
        }

        protected override void ConfigPort()
        {
            base.ConfigPort();
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                InitParams();
            }
        }
        protected override void ScanNet()
        {
            base.ScanNet();
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                InitParams();
            }
        }
    }
}
