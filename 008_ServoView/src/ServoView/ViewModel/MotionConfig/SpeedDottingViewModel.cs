using CustomView;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;
using Servo.ViewModel;

namespace ServoView.ViewModel.MotionConfig
{
    /// <summary>
    /// 速度点动: JOG (0x2100) or trial operation (0x2101) at the set jog speed; the direction
    /// buttons run the motor while held, the speed readout (U0-00) is polled meanwhile.
    /// </summary>
    public class SpeedDottingViewModel : BaseViewModel
    {
        public static SpeedDottingViewModel Instance { get; } = new SpeedDottingViewModel();

        private static readonly string[] Addresses = { "P3-18", "U0-00" };

        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        private bool _isCheckedJog = true;
        private bool _isStarted;
        private bool _isEnabled;

        public ObservableCollection<RealParaItem> Parameters { get; set; } = new ObservableCollection<RealParaItem>();

        public bool IsEnabled
        {
            get => _isEnabled;
            set { _isEnabled = value; RaisePropertyChanged(nameof(IsEnabled)); }
        }

        /// <summary>
        /// JOG when true, trial operation when false.
        /// </summary>
        public bool IsCheckedJog
        {
            get => _isCheckedJog;
            set
            {
                if (_isStarted && value != _isCheckedJog)
                {
                    // Switching while enabled: leave the old mode, enter the new one.
                    ExitJog();
                    _isCheckedJog = value;
                    EnableJog();
                }
                _isCheckedJog = value;
                RaisePropertyChanged(nameof(IsCheckedJog));
            }
        }

        /// <summary>
        /// 开启: the drive is enabled in the chosen mode.
        /// </summary>
        public bool IsStarted
        {
            get => _isStarted;
            set
            {
                _isStarted = value;
                RaisePropertyChanged(nameof(IsStarted));
                if (_isStarted)
                    EnableJog();
                else
                    ExitJog();
            }
        }

        private SpeedDottingViewModel()
        {
            _timer.Tick += (s, e) => ReadSpeed();
        }

        public void InitParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
            ServoEvents.ParamsModified += UpdateParams;
        }

        public void DisposeParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }

        public void InitData()
        {
            ServoEvents.ParamsLoaded -= ReloadParams;
            ServoEvents.ParamsLoaded += ReloadParams;
            ReloadParams(null, null);
        }

        private void ReloadParams(object s, EventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                IsEnabled = ProjectManager.Instance.CurrentProject?.IsRunning == true;
                if (!IsEnabled)
                    return;
                Parameters.Clear();
                foreach (var address in Addresses)
                {
                    var item = ProjectManager.Instance.CurrentProject.Read(new ServoParaVal(address));
                    if (item != null)
                        Parameters.Add(item);
                }
                RaisePropertyChanged(nameof(Parameters));
            });
        }

        public void Dispose()
        {
            ServoEvents.ParamsLoaded -= ReloadParams;
            _timer.Stop();
            if (_isStarted)
                IsStarted = false;
        }

        public bool CheckData()
        {
            if (ProjectManager.Instance.States?.Current?.IsRun == true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭试运行使能"));
                return false;
            }
            return true;
        }

        private void UpdateParams(object sender, ListEventArgs e)
        {
            if (e?.Values == null || e.Values.Count <= 0) return;
            var paras = Parameters.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (paras.Count > 0)
                ProjectManager.Instance.CurrentProject?.WriteParams(paras);
        }

        internal void ClockWise_MouseDown()
        {
            Run(2);
        }

        internal void AntiClockWise_MouseDown()
        {
            Run(3);
        }

        internal void ClockWise_PreviewMouseUp()
        {
            RunClose();
        }

        internal void AntiClockWise_PreviewMouseUp()
        {
            RunClose();
        }

        /// <summary>
        /// 2 runs clockwise, 3 counter-clockwise, 4 stops.
        /// </summary>
        private void Write(short cmd)
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                return;
            try
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(_isCheckedJog ? (ushort)0x2100 : (ushort)0x2101, new short[] { cmd });
            }
            catch (Exception e)
            {
                Message.Show(e.Message);
            }
        }

        private void Run(short cmd)
        {
            if (!_isStarted)
                return;
            Write(cmd);
            _timer.Start();
        }

        private void RunClose()
        {
            if (!_isStarted)
                return;
            Write(4);
            _timer.Stop();
            var p = Parameters.LastOrDefault();
            if (p != null)
            {
                p.SetShowValue(new short[1]);
                p.UpdateShow();
            }
        }

        private void ReadSpeed()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
            try
            {
                var val = ProjectManager.Instance.CurrentProject.ReadVals(0x1000, 1);
                var p = Parameters.LastOrDefault();
                if (p == null) return;
                p.SetShowValue(val);
                p.UpdateShow();
            }
            catch
            {
            }
        }

        private void EnableJog()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true || !CheckData())
                return;
            try
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(_isCheckedJog ? (ushort)0x2100 : (ushort)0x2101, (short)1);
                System.Threading.Thread.Sleep(100);
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)1);
                ProjectManager.Instance.States.Current.EnableState = true;
            }
            catch (Exception e)
            {
                ProjectManager.Instance.States.Current.EnableState = false;
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)0);
                Message.Show(e.Message);
            }
        }

        private void ExitJog()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
            try
            {
                ProjectManager.Instance.States.Current.EnableState = false;
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)0);
                System.Threading.Thread.Sleep(250);
                ProjectManager.Instance.CurrentProject.WriteSingle(_isCheckedJog ? (ushort)0x2100 : (ushort)0x2101, (short)0);
            }
            catch
            {
            }
        }
    }
}
