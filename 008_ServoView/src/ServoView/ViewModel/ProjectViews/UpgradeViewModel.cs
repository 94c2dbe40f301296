/*
 * Checks on open whether the update server offers a package, and lets the user download it and
 * restart into the updater. The constructor starts CheckUpgrade on a worker task, which pings the
 * server host, asks AutoUpdate for a package and keeps it in _file. Update later downloads that
 * package. Because this work runs off the UI thread, the bound properties are set through
 * Application.Current.Dispatcher.
 */
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.ViewModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace ServoView.ViewModel.ProjectViews
{
    public class UpgradeViewModel : BaseViewModel
    {
        private string _tip = string.Empty;
        private string _description = string.Empty;
        private bool _isIndeter;
        private bool _canUpdate;
        /// <summary>
        /// Holds the package returned by AutoUpdate.CheckMain; Update does nothing while it is
        /// null.
        /// </summary>
        private DownloadModel? _file;

        public bool IsIndeterminate
        {
            get { return _isIndeter; }
            set
            {
                _isIndeter = value;
                this.RaisePropertyChanged(nameof(IsIndeterminate));
            }
        }

        public string TipText
        {
            get { return _tip; }
            set
            {
                _tip = value;
                this.RaisePropertyChanged(nameof(TipText));
            }
        }

        public string UpdateText
        {
            get { return _description; }
            set
            {
                _description = value;
                this.RaisePropertyChanged(nameof(UpdateText));
            }
        }

        public bool UpdateEnabled
        {
            get { return _canUpdate; }
            set
            {
                _canUpdate = value;
                this.RaisePropertyChanged(nameof(UpdateEnabled));
            }
        }

        public ICommand UpdateCommand
        {
            get { return new RelayCommand(Update); }
        }

        public UpgradeViewModel()
        {
            // The task is not awaited, so the view opens at once and the tip text changes as the
            // check moves on.
            Task.Factory.StartNew(() => { CheckUpgrade(); });
        }


        private void CheckUpgrade()
        {
            this.UpdateIsIndeterFunc(true);
            this.UpdateTextFunc(LanguageManager.Instance.GetResoucesString("正在连接"));
            Ping ping = new Ping();

            PingReply? re = null;
            try
            {
                // Only the host part of ServerUrl is pinged, with a 2000 ms timeout. A
                // PingException leaves re null, which is handled the same as a failed reply.
                re = ping.Send(new Uri(AutoUpdate.ServerUrl).Host, 2000);
            }
            catch (PingException)
            {
            }
            if (re == null || re.Status != IPStatus.Success)
            {
                this.UpdateTextFunc(LanguageManager.Instance.GetResoucesString("网络连接失败"));
                return;
            }

            this.UpdateTextFunc(LanguageManager.Instance.GetResoucesString("检查更新"));

            // There are three outcomes. A non-null result means a package is available. Null with
            // LastError set means the server could not be read. Null without an error means the
            // installed version is current.
            var res = AutoUpdate.CheckMain();
            if (res != null)
            {
                this.UpdateTextFunc(LanguageManager.Instance.GetResoucesString("最新版本: ") + res.version);
                _file = res;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    UpdateText = LanguageManager.Instance.GetResoucesString("更新内容: ") + "\n" + res.desc;
                    UpdateEnabled = true;
                });
            }
            else if (!string.IsNullOrEmpty(AutoUpdate.LastError))
            {
                // The host answers the ping but its server does not: no version was read.
                this.UpdateTextFunc(LanguageManager.Instance.GetResoucesString("网络连接失败"));
            }
            else
            {
                string version = InIHelper.ReadString("AboutForm", "ver", "1.0.0.0", ConstValue.SetupIniFile);
                this.UpdateTextFunc(string.Format(LanguageManager.Instance.GetResoucesString("当前版本 {0} 已是最新版本"), version));
            }

            this.UpdateIsIndeterFunc(false);
        }

        private void UpdateTextFunc(string s)
        {
            // Invoke is synchronous, so the worker waits until the UI thread has applied the text.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TipText = s;
            });
        }

        private void UpdateIsIndeterFunc(bool s)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsIndeterminate = s;
            });
        }

        private void Update()
        {
            if (_file != null)
            {
                // The download runs on a worker task. Before it starts, the button is disabled and
                // the bar set to indeterminate on the UI thread.
                Task.Factory.StartNew(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        IsIndeterminate = true;
                        UpdateEnabled = false;
                    });

                    AutoUpdate.DownloadMain(_file);
                    // A non-empty LastError after DownloadMain counts as a failed download: the
                    // error is shown and no restart is offered.
                    if (!string.IsNullOrEmpty(AutoUpdate.LastError))
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CustomView.Message.Show(AutoUpdate.LastError);
                        });
                        return;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The updater starts only after the user answers Yes; any other answer
                        // ends without calling StartConsole.
                        if (CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("更新将要关闭进程重启，是否继续？"),
                               Servo.Resources.Properties.Resources.WarnTip, MessageBoxButton.YesNo) != true)
                        {
                            return;
                        }

                        AutoUpdate.StartConsole();
                    });
                });
            }
        }

    }
}
