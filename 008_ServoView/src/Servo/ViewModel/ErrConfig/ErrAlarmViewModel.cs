/*
 * Shows the servo's current and past alarm and warning codes, read from the 48 monitor parameters
 * U1-00 to U1-47, with reason and remedy text for the selected code. InitData hooks ParamsLoaded
 * and, when the project is running, InternalInit reads everything through InitParams and starts a
 * one-second timer. Each tick paints BackColor red while the device state reports an error and
 * gray otherwise, and rereads the lists while the error lasts. Selecting a row in any of the four
 * lists looks its code up in the shared alarm catalog, in the current language. Clear writes a
 * reset value, rereads and rechecks state, and DisposeData undoes InitData.
 */
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Config;
using Servo.Project.Utility;
using ServoView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Servo.ViewModel.ErrConfig
{
    public class ErrAlarmViewModel : BaseViewModel
    {
        #region Instance Field

        /// <summary>
        /// Alarm catalog singleton; its AlarmLists entries are matched by ErrorCode against the
        /// code strings LoadParams builds.
        /// </summary>
        private AllServoAlarm _alarmInfo = AllServoAlarm.Instance;
        /// <summary>
        /// Static, so every instance shares these two brush objects; the tick handler compares
        /// BackColor to them by reference, which relies on these exact objects being reused.
        /// </summary>
        private static SolidColorBrush _redBrush = new(ColorConvertor.MediaColor(System.Drawing.Color.Red));
        private static SolidColorBrush _grayBrush = new(ColorConvertor.MediaColor(System.Drawing.Color.DarkGray));
        private string _alarmSolution;
        private string _alarmReason;
        private string _warnSolution;
        private string _warnReason;

        /// <summary>
        /// Selected row of each list; a negative or out-of-range value is stored but leaves the
        /// reason and solution texts unchanged.
        /// </summary>
        private int _alarmInfoIndex;
        private int _alarmHistoryIndex;
        private int _warnInfoIndex;
        private int _warnHistoryIndex;

        /// <summary>
        /// One entry per serial number U1-00 to U1-47, created in the constructor; InitParams
        /// replaces it with the list ReadParams returns, and LoadParams searches it by serial
        /// number.
        /// </summary>
        private List<ServoParaVal> _params = [];
        private ObservableCollection<RealParaItem> _alarmParams = [];
        private ObservableCollection<AlarmInfos> _currentAlarm = [];
        private ObservableCollection<AlarmInfos> _historyAlarm = [];
        private ObservableCollection<AlarmInfos> _currentWarn = [];
        private ObservableCollection<AlarmInfos> _historyWarn = [];
        /// <summary>
        /// Created on the constructing thread's dispatcher, so Tick runs on that thread once a
        /// second.
        /// </summary>
        private readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromSeconds(1) };

        #endregion

        #region Properties

        public string AlarmSolution
        {
            get => _alarmSolution;
            set
            {
                _alarmSolution = value;
                RaisePropertyChanged(nameof(AlarmSolution));
            }
        }

        public string AlarmReason
        {
            get => _alarmReason;
            set
            {
                _alarmReason = value;
                RaisePropertyChanged(nameof(AlarmReason));
            }
        }

        public string WarnSolution
        {
            get => _warnSolution;
            set
            {
                _warnSolution = value;
                RaisePropertyChanged(nameof(WarnSolution));
            }
        }

        public string WarnReason
        {
            get => _warnReason;
            set
            {
                _warnReason = value;
                RaisePropertyChanged(nameof(WarnReason));
            }
        }

        /// <summary>
        /// Stores and announces the index first, then, for a row inside CurrentAlarm, finds the
        /// catalog entry with the same ErrorCode and fills AlarmReason and AlarmSolution in English
        /// or the default language per IsEn. With no matching entry, the previous texts stay.
        /// AlarmHistoryIndex writes the same two texts, so the list selected last wins.
        /// </summary>
        public int AlarmInfoIndex
        {
            get => _alarmInfoIndex;
            set
            {
                _alarmInfoIndex = value;
                RaisePropertyChanged(nameof(AlarmInfoIndex));
                if (_alarmInfoIndex < 0 || _alarmInfoIndex >= _currentAlarm.Count) return;
                var item = _currentAlarm[_alarmInfoIndex];
                var servoAlarm = _alarmInfo.AlarmLists.FirstOrDefault(x => x.ErrorCode == item.ErrorCode);
                if (servoAlarm == null) return;

                bool isEn = LanguageManager.Instance.IsEn;
                AlarmReason = isEn ? servoAlarm.ErrorDescription_En : servoAlarm.ErrorDescription;
                AlarmSolution = isEn ? servoAlarm.ErrorResolvent_En : servoAlarm.ErrorResolvent;
            }
        }

        /// <summary>
        /// Same lookup over HistoryAlarm, feeding the shared alarm texts.
        /// </summary>
        public int AlarmHistoryIndex
        {
            get => _alarmHistoryIndex;
            set
            {
                _alarmHistoryIndex = value;
                RaisePropertyChanged(nameof(AlarmHistoryIndex));
                if (_alarmHistoryIndex < 0 || _alarmHistoryIndex >= _historyAlarm.Count) return;
                var item = _historyAlarm[_alarmHistoryIndex];
                var servoAlarm = _alarmInfo.AlarmLists.FirstOrDefault(x => x.ErrorCode == item.ErrorCode);
                if (servoAlarm == null) return;

                bool isEn = LanguageManager.Instance.IsEn;
                AlarmReason = isEn ? servoAlarm.ErrorDescription_En : servoAlarm.ErrorDescription;
                AlarmSolution = isEn ? servoAlarm.ErrorResolvent_En : servoAlarm.ErrorResolvent;
            }
        }

        /// <summary>
        /// Same lookup over CurrentWarn; warnings use their own WarnReason and WarnSolution, shared
        /// with WarnHistoryIndex.
        /// </summary>
        public int WarnInfoIndex
        {
            get => _warnInfoIndex;
            set
            {
                _warnInfoIndex = value;
                RaisePropertyChanged(nameof(WarnInfoIndex));
                if (_warnInfoIndex < 0 || _warnInfoIndex >= _currentWarn.Count) return;
                var item = _currentWarn[_warnInfoIndex];
                var servoAlarm = _alarmInfo.AlarmLists.FirstOrDefault(x => x.ErrorCode == item.ErrorCode);
                if (servoAlarm == null) return;

                bool isEn = LanguageManager.Instance.IsEn;
                WarnReason = isEn ? servoAlarm.ErrorDescription_En : servoAlarm.ErrorDescription;
                WarnSolution = isEn ? servoAlarm.ErrorResolvent_En : servoAlarm.ErrorResolvent;
            }
        }

        /// <summary>
        /// Same lookup over HistoryWarn, writing the warning texts.
        /// </summary>
        public int WarnHistoryIndex
        {
            get => _warnHistoryIndex;
            set
            {
                _warnHistoryIndex = value;
                RaisePropertyChanged(nameof(WarnHistoryIndex));
                if (_warnHistoryIndex < 0 || _warnHistoryIndex >= _historyWarn.Count) return;
                var item = _historyWarn[_warnHistoryIndex];
                var servoAlarm = _alarmInfo.AlarmLists.FirstOrDefault(x => x.ErrorCode == item.ErrorCode);
                if (servoAlarm == null) return;

                bool isEn = LanguageManager.Instance.IsEn;
                WarnReason = isEn ? servoAlarm.ErrorDescription_En : servoAlarm.ErrorDescription;
                WarnSolution = isEn ? servoAlarm.ErrorResolvent_En : servoAlarm.ErrorResolvent;
            }
        }

        /// <summary>
        /// Assigning this raises nothing, so the tick handler and Clear raise the change
        /// themselves.
        /// </summary>
        public SolidColorBrush BackColor { get; set; }

        /// <summary>
        /// These setters raise no change; InitParams fills the backing collections in place and
        /// announces each property name itself.
        /// </summary>
        public ObservableCollection<RealParaItem> AlarmParams
        {
            get => _alarmParams;
            set => _alarmParams = value;
        }

        public ObservableCollection<AlarmInfos> CurrentAlarm
        {
            get => _currentAlarm;
            set => _currentAlarm = value;
        }

        public ObservableCollection<AlarmInfos> HistoryAlarm
        {
            get => _historyAlarm;
            set => _historyAlarm = value;
        }

        public ObservableCollection<AlarmInfos> CurrentWarn
        {
            get => _currentWarn;
            set => _currentWarn = value;
        }

        public ObservableCollection<AlarmInfos> HistoryWarn
        {
            get => _historyWarn;
            set => _historyWarn = value;
        }

        /// <summary>
        /// True only when States, Current and IsError are all present and IsError is true; a
        /// missing state counts as no alarm.
        /// </summary>
        private bool IsAlarm => ProjectManager.Instance.States?.Current?.IsError == true;

        public ICommand ClearAlarm => new RelayCommand(Clear);

        #endregion

        #region 构造、析构

        public ErrAlarmViewModel()
        {
            _timer.Tick += this._timer_Tick;

            // i from 0 to 47 with format "00" yields "U1-00" through "U1-47", which ReadParams
            // fills in one call.
            for (int i = 0; i <= 47; i++)
            {
                this._params.Add(new("U1-" + i.ToString("00")));
            }
        }

        /// <summary>
        /// Subscribes before the running check, so a later ParamsLoaded can still fill the view
        /// through InternalInit; when already running it loads at once.
        /// </summary>
        public void InitData()
        {
            ServoEvents.ParamsLoaded += this.ParamsLoaded;
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }
            this.InternalInit();
            this._timer.Start();
        }

        private void ParamsLoaded(object s, EventArgs e)
        {
            // Invoke runs InternalInit on the UI thread, where the bound collections change, and
            // waits for it; without an Application nothing runs.
            Application.Current?.Dispatcher.Invoke(this.InternalInit);
        }

        private void InternalInit()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }
            InitParams();
            _timer.Start();
        }

        /// <summary>
        /// Rechecks IsRunning because the timer and Clear call this directly. Reads all 48
        /// parameters, rebuilds AlarmParams from U1-02 to U1-10 with display values set from
        /// ShortsValue, then refreshes the four code lists.
        /// </summary>
        private void InitParams()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }
            this._params = ProjectManager.Instance.CurrentProject.ReadParams(this._params);
            this._alarmParams.Clear();
            for (int i = 2; i <= 10; i++)
            {
                ServoParaVal param = this._params.FirstOrDefault(x => x.SerialNumber.Equals("U1-" + i.ToString("00")));
                if (param == null) continue;
                var val = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(param.SerialNumber);
                val.SetShowValue(param.ShortsValue, false);
                this._alarmParams.Add(val);
            }
            this.RaisePropertyChanged(nameof(AlarmParams));
            bool isEn = LanguageManager.Instance.IsEn;
            // U1-00 is the current alarm and U1-01 the current warning, one slot each; U1-16 to
            // U1-31 and U1-32 to U1-47 hold 16 past alarms and 16 past warnings. "E" prefixes
            // alarm codes and "A" warning codes.
            LoadParams(0, 0, ref this._currentAlarm, isEn, "E");
            this.RaisePropertyChanged(nameof(CurrentAlarm));
            LoadParams(1, 1, ref this._currentWarn, isEn, "A");
            this.RaisePropertyChanged(nameof(CurrentWarn));
            LoadParams(16, 31, ref this._historyAlarm, isEn, "E");
            this.RaisePropertyChanged(nameof(HistoryAlarm));
            LoadParams(32, 47, ref this._historyWarn, isEn, "A");
            this.RaisePropertyChanged(nameof(HistoryWarn));
        }

        /// <summary>
        /// Fills infos with items built from the nonzero parameters numbered start to end; existing
        /// items are updated in place so the selection stays put, and items past the last are removed.
        /// </summary>
        private void LoadParams(int start, int end, ref ObservableCollection<AlarmInfos> infos,
            bool isEn, string startChar)
        {
            // n counts nonzero slots written so far and is the next index to fill. Example: infos
            // held three items and only U1-16 and U1-20 are nonzero; items 0 and 1 are overwritten
            // and the trailing loop removes item 2.
            int n = 0;
            for (int i = start; i <= end; i++)
            {
                var param = this._params.FirstOrDefault(x => x.SerialNumber.Equals("U1-" + i.ToString("00")));
                if (param == null) continue;
                // Zero means an empty slot and is skipped.
                if (param.Value == 0) continue;
                var val = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(param.SerialNumber);
                val.SetShowValue(param.ShortsValue, false);
                // With startChar "E" and Value 12 this gives "E-012"; "A" with 5 gives "A-005".
                // The selection setters and the catalog match on this string.
                string errCode = startChar + "-" + param.Value.ToString("000");
                string describe = LanguageManager.Instance.GetResoucesString(val.Description.Replace("\n", "\r\n"));
                // Null when the catalog lacks the code; TipInfo then becomes null through the ?.
                // access.
                var servoAlarm = _alarmInfo.AlarmLists.FirstOrDefault(x => x.ErrorCode == errCode);
                if (infos.Count <= n)
                {
                    var newItem = new AlarmInfos()
                    {
                        ErrorCode = startChar + "-" + param.Value.ToString("000"),
                        Describe = LanguageManager.Instance.GetResoucesString(val.Description.Replace("\n", "\r\n")),
                        TipInfo = isEn ? servoAlarm?.ErrorDescription_En : servoAlarm?.ErrorDescription
                    };
                    infos.Add(newItem);
                }
                else
                {
                    infos[n].ErrorCode = errCode;
                    infos[n].Describe = describe;
                    infos[n].TipInfo = isEn ? servoAlarm?.ErrorDescription_En : servoAlarm?.ErrorDescription;
                }
                n++;
            }
            while (infos.Count > n) infos.RemoveAt(n);
        }

        /// <summary>
        /// Stops polling and removes the ParamsLoaded handler; the Tick subscription from the
        /// constructor stays.
        /// </summary>
        public void DisposeData()
        {
            _timer.Stop();
            ServoEvents.ParamsLoaded -= ParamsLoaded;
        }

        #endregion

        #region Event

        /// <summary>
        /// BackColor changes only when the chosen brush is a different object, so its change fires
        /// on state transitions, not every second. While IsAlarm holds, all lists are reread each
        /// tick; CurrentWarn is announced on every tick regardless.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            SolidColorBrush brush = IsAlarm ? _redBrush : _grayBrush;
            if (!ReferenceEquals(BackColor, brush))
            {
                BackColor = brush;
                RaisePropertyChanged(nameof(BackColor));
            }
            if (IsAlarm)
            {
                InitParams();
            }
            this.RaisePropertyChanged(nameof(CurrentWarn));
        }

        #endregion

        #region Mothed

        /// <summary>
        /// Stops the timer, writes 1 to address 0x2000, shows gray at once, rereads the lists, has
        /// ProjectManager recheck states, then restarts the timer so the next tick comes a full
        /// interval later.
        /// </summary>
        private void Clear()
        {
            _timer.Stop();
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x2000, (short)1);
            this.BackColor = _grayBrush;
            this.RaisePropertyChanged(nameof(this.BackColor));
            this.InitParams();
            ProjectManager.Instance.CheckStates();
            _timer.Start();
        }

        #endregion
    }
}
