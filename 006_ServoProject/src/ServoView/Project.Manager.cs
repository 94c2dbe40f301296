/*
 * Keeps one project per station number, tracks which station is current, and polls every station
 * once a second to refresh per-axis servo status and to reconnect stations that have dropped. Init
 * must run first: it starts the one-second timer, loads the serial config and hooks axis changes.
 * NewProject, Connect, AutoConnect and the close methods add, connect or remove stations and set
 * the per-station flag that allows the poller to reconnect. The timer thread and direct
 * CheckStates calls share the miss counters in _checkTimes, and a static check flag set through
 * SetCheckState pauses polling.
 */
using Conn;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using CustomView;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Enum;
using Servo.Project;
using Servo.Project.Common;
using Servo.Project.Enums;
using Servo.Project.Utility;
using Project = Servo.Project;

namespace ServoView
{
    public class ProjectManager
    {
        /// <summary>
        /// Created once with the private constructor, before Init is called.
        /// </summary>
        public static ProjectManager Instance { get; private set; } = new ProjectManager();

        /// <summary>
        /// Loaded by Init. While it stays null, new projects get a default config with station
        /// number 1 instead of a copy of this one.
        /// </summary>
        private SerialPortConfig _xmlConfig = null;

        /// <summary>
        /// Static and shared by all stations. When false, the timer handler skips polling, and a
        /// stopped station ends the sweep early.
        /// </summary>
        private static bool _checkFlag = true;
        /// <summary>
        /// Limit on reconnect attempts for a stopped station before it is disconnected and its
        /// reconnect flag is cleared.
        /// </summary>
        private static int _retryMax = 10;

        /// <summary>
        /// Per-station counter, keyed by station number. It counts failed status reads for running
        /// stations and reconnect attempts for stopped ones. It is locked on itself because the
        /// timer thread and UI calls can update it at the same time.
        /// </summary>
        private static Dictionary<byte, int> _checkTimes = new Dictionary<byte, int>();

        private AuthorityType _authLevel;
        public AuthorityType AuthorityLevel {
            get {
                return _authLevel;
            }
            set
            {
                // Returns early on an equal value, so subscribers only see real changes. The event
                // carries true for any level above Guest.
                if (_authLevel == value)
                    return;
                _authLevel = value;
                ServoEvents.AuthorityLevelChanged?.Invoke(null, new BoolEventArgs(value > AuthorityType.Guest));
            }
        }

        private bool _isRightPassword;
        public bool IsRightPassword
        {
            get => _isRightPassword;
            set
            {
                // Unlike AuthorityLevel, this raises the event on every set, even when the value
                // is unchanged.
                _isRightPassword = value;
                ServoEvents.PwdInputChanged?.Invoke(null, new BoolEventArgs(value));
            }
        }

        public ProjectStates States { get; private set; } = new ProjectStates();

        /// <summary>
        /// Elapsed runs on thread-pool threads, so polling runs off the UI thread and can overlap a
        /// direct CheckStates call.
        /// </summary>
        private System.Timers.Timer _chkStatesTimer = new System.Timers.Timer();

        private ConcurrentDictionary<byte, Project.Project> _projects = new ConcurrentDictionary<byte, Project.Project>();
        /// <summary>
        /// Also 0 when no project exists, so callers must check CurrentProject for null.
        /// </summary>
        public byte CurrentStationNo { get; private set; }
        public Project.Project CurrentProject
        {
            get
            {
                // Returns null when the current station has no project, for example after the last
                // one is closed.
                if (_projects.ContainsKey(CurrentStationNo))
                    return _projects[CurrentStationNo];
                return null;
            }
        }

        /// <summary>
        /// Per-station permission for the poller to reconnect a stopped station. It starts false,
        /// becomes true when Connect or the auto-connect callback ends connected, and is cleared by
        /// disconnecting or by exhausted retries.
        /// </summary>
        private ConcurrentDictionary<byte, bool> _stateCheckFlag = new ConcurrentDictionary<byte, bool>();
        /// <summary>
        /// Serialises the reconnect step, so two sweeps do not connect the same station at once.
        /// </summary>
        private object _locker = new object();

        private ProjectManager()
        { }

        public void Init()
        {
            _chkStatesTimer.Interval = 1000;
            _chkStatesTimer.Elapsed += CheckStates;
            _chkStatesTimer.Start();

            ServoProject.Init();
            SerialPortConfig sc = SerialPortConfig.ReadXml("");
            if (sc != null)
                _xmlConfig = sc;

            // The event value is the highest axis index. For example, 2 sets the axis type to 2
            // and adds states for axes 0, 1 and 2 on the current station.
            ServoEvents.AxisChanged += (s, e) =>
            {
                if (CurrentProject != null)
                    CurrentProject.ServoAxisType = (ServoAxis)(byte)e.Value;
                for (int i = 0; i <= e.Value; i++)
                    States.AddState(CurrentStationNo, (ServoAxis)(byte)i);
            };
        }

        private void CheckStates(object sender, ElapsedEventArgs e)
        {
            // Nothing to poll when no project exists or polling is paused.
            if (_projects.Count == 0)
                return;
            if (!_checkFlag)
                return;
            CheckStates();
        }

        /// <summary>
        /// Polls every project once per call, from the timer thread or directly from the enable and
        /// close paths. The shared miss counters are only read and changed under their own lock.
        /// </summary>
        public void CheckStates()
        {
            foreach(KeyValuePair<byte, Project.Project> p in _projects)
            {
                try
                {
                    if (p.Value.IsRunning)
                    {
                        // A running station with an empty axis dictionary has nothing to read and
                        // is skipped.
                        if (p.Value.DeviceInfo?.MotorBaiscInfos?.Count <= 0)
                            continue;
                        foreach (KeyValuePair<ServoAxis, MotorBasicInfo> pr in p.Value.DeviceInfo.MotorBaiscInfos)
                        {
                            ErrorCode result = p.Value.AchServoCurrentStatus((byte)pr.Key, out ServoStatus state);
                            // The read status is stored even when the read fails; on a failure the
                            // UnComm flag is then added to it.
                            States[p.Key, pr.Key].ServoState = state;
                            if (result == ErrorCode.UnExpectedResponse || result == ErrorCode.TimeOut)
                            {
                                States[p.Key, pr.Key].ServoState = state | ServoStatus.UnComm;
                                // The counter is per station, so misses on different axes of one
                                // station add up. For example, four timeouts in a row count 1 to
                                // 4; at 4, which is more than 3, the connection is dropped and the
                                // reconnect flag is cleared. Any successful read resets the count
                                // to 0.
                                int misses;
                                lock (_checkTimes)
                                {
                                    if (!_checkTimes.ContainsKey(p.Key))
                                        _checkTimes.Add(p.Key, 1);
                                    else
                                        _checkTimes[p.Key] = _checkTimes[p.Key] + 1;
                                    misses = _checkTimes[p.Key];
                                }
                                if (misses > 3)
                                {
                                    p.Value.ConnManager.DisConnect();
                                    LogHelper.Info($"state check flag1 false for {_retryMax} times.");
                                    _stateCheckFlag[p.Key] = false;

                                }
                            }
                            else if (result == ErrorCode.Success)
                            {
                                lock (_checkTimes)
                                {
                                    if (_checkTimes.ContainsKey(p.Key))
                                        _checkTimes[p.Key] = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Stopped station: every known axis, or only X1 when no axes are known, is
                        // marked as not communicating, not alarmed and not enabled.
                        p.Value.ResetInitFlag();
                        if (p.Value.DeviceInfo?.MotorBaiscInfos?.Count > 0)
                        {
                            foreach (KeyValuePair<ServoAxis, MotorBasicInfo> pr in p.Value.DeviceInfo.MotorBaiscInfos)
                            {
                                States[p.Key, pr.Key].ServoState = ServoStatus.UnComm;
                                States[p.Key, pr.Key].AlarmState = false;
                                States[p.Key, pr.Key].EnableState = false;
                            }
                        }
                        else
                        {
                            States[p.Key, ServoAxis.X1].ServoState = ServoStatus.UnComm;
                            States[p.Key, ServoAxis.X1].AlarmState = false;
                            States[p.Key, ServoAxis.X1].EnableState = false;
                        }
                        // Returning here ends the whole sweep, not just this station.
                        if (!_checkFlag)
                            return;
                        lock (_locker)
                        {
                            // Only stations whose reconnect flag is set try to connect here.
                            if (!_stateCheckFlag[p.Key])
                                continue;
                            if (p.Value.ConnManager?.Connection?.IsConnected != true)
                            {
                                p.Value.ConnManager.Connect();
                                if (p.Value.ConnManager?.Connection?.IsConnected == true)
                                {
                                    // After a successful reconnect, device info and parameters are
                                    // read again, so the views match the drive.
                                    p.Value.GetDeviceInfo();
                                    p.Value.InitCurrentParameter();
                                    p.Value.ReadAllParams();
                                }
                            }

                            // Each pass counts one attempt, whether or not the connect worked.
                            // With _retryMax at 10, the 11th pass disconnects the station and
                            // clears its flag if it is still not connected. A connected station is
                            // reset later by its first successful status read.
                            int attempts;
                            lock (_checkTimes)
                            {
                                if (!_checkTimes.ContainsKey(p.Key))
                                    _checkTimes.Add(p.Key, 0);
                                _checkTimes[p.Key] = _checkTimes[p.Key] + 1;
                                attempts = _checkTimes[p.Key];
                            }
                            if (attempts > _retryMax)
                            {
                                if (p.Value.ConnManager?.Connection?.IsConnected != true)
                                {
                                    p.Value.ConnManager.DisConnect();
                                    LogHelper.Info($"state check flag false for {_retryMax} times.");
                                    _stateCheckFlag[p.Key] = false;
                                }

                            }

                        }
                    }
                }
                catch(Exception x)
                {
                    // Any exception counts as one more miss for that station, and the loop moves
                    // on to the next station.
                    lock (_checkTimes)
                    {
                        if (!_checkTimes.ContainsKey(p.Key))
                            _checkTimes.Add(p.Key, 0);
                        _checkTimes[p.Key] = _checkTimes[p.Key] + 1;
                    }
                }
            }
        }

        public void NewProject()
        {
            Project.Project project = new Project.Project();
            // The new station number is one above the highest key, or 0 for the first project. For
            // example, keys {0, 2} give 3.
            byte index = (byte)(_projects.Count > 0 ? _projects.Keys.Max() + 1 : 0);
            project.StaNo = index;
            _projects.TryAdd(index, project);
            // Reconnect stays off until a connect or an auto-connect succeeds.
            _stateCheckFlag.TryAdd(index, false);

            CurrentStationNo = index;


            // Starts with only the X1 state; more axes are added through AxisChanged.
            States.AddState(index, ServoAxis.X1);

            //connection config
            if (_xmlConfig != null)
            {
                // The axis type is the number of configured station numbers minus one, so three
                // station numbers give axis index 2.
                project.ServoAxisType = (ServoAxis)(byte)(_xmlConfig.StationNo.Count - 1);
                project.ConnectionConfig = _xmlConfig.Clone();
                // The cloned port name is kept only if no other running project uses it; otherwise
                // it is left empty.
                List<string> usePorts = CheckPorts(new List<string>() { _xmlConfig.PortName });
                if (usePorts.Count > 0)
                    project.ConnectionConfig.PortName = usePorts.First();
                else
                    project.ConnectionConfig.PortName = String.Empty;
            }
            else
            {
                project.ConnectionConfig = new Conn.Config.SerialPortConfig();
                project.ConnectionConfig.StationNo = new List<int>() { 1 };
            }
            ServoEvents.ParamMenuLoaded?.Invoke(null, null);
        }

        public void CloseProject()
        {
            if (_projects.ContainsKey(CurrentStationNo))
            {
                // The project is disposed before removal. The immediate poll then refreshes the
                // states of the stations that remain.
                _projects[CurrentStationNo].Dispose();
                _projects.TryRemove(CurrentStationNo, out Project.Project p);
                _stateCheckFlag.TryRemove(CurrentStationNo, out var b);
                // The next current station is the highest remaining key, or 0 when none remain.
                CurrentStationNo = (byte)(_projects.Count > 0 ? _projects.Keys.Max() : 0);
                CheckStates();
            }
        }

        public void Connect(ConnectType type = ConnectType.RS485)
        {
            if (CurrentProject == null)
                return;
            // Stops any running scan before connecting, so the scan and this connect do not
            // compete.
            ForceStopAutoConnect();
            CurrentProject.ConnManager.ConnectionType = type;
            CurrentProject.ConnManager.Connect();
            // Reconnect is enabled only when the connect succeeded.
            if (CurrentProject.ConnManager.Connection?.IsConnected == true)
                _stateCheckFlag[CurrentStationNo] = true;
        }

        public void AutoConnect(byte axisType, Action getInfo)
        {
            if(CurrentProject == null)
                return;
            // Cleared during the scan so the poller does not reconnect this station while the scan
            // runs.
            _stateCheckFlag[CurrentStationNo] = false;
            CurrentProject.ConnManager.ConnectionType = ConnectType.RS485;
            // Auto-connect starts from the file config. If no config file was read, the current
            // connection config is kept.
            if (_xmlConfig != null)
                CurrentProject.ConnManager.ConnectionConfig = _xmlConfig.Clone();
            // The scan runs on a task: the station's reconnect flag is set when it has found a drive.
            var staNo = CurrentStationNo;
            // Captured locals tie the callback to the station that started the scan, even if the
            // current station changes. SetCheckState is handed over so the connection manager can
            // pause polling.
            var project = CurrentProject;
            CurrentProject.ConnManager.AutoConnect(axisType, () =>
            {
                if (project.ConnManager.Connection?.IsConnected == true)
                    _stateCheckFlag[staNo] = true;
                getInfo?.Invoke();
            }, SetCheckState);
        }

        public void ForceStopAutoConnect()
        {
            CurrentProject?.ConnManager?.ForceStopAuto();
        }

        public void DisConnectCurrent()
        {
            // The project is disposed but stays in the dictionary. With its flag cleared, the poll
            // that follows marks its axes as not communicating without reconnecting.
            CurrentProject?.Dispose();
            _stateCheckFlag[CurrentStationNo] = false;
            CheckStates();
        }

        /// <summary>
        /// Changes the given list in place and returns it, with ports used by other running
        /// projects removed.
        /// </summary>
        public List<string> CheckPorts(List<string> ports)
        {
            if (_projects.Count > 0)
            {
                foreach (string port in _projects.Values.Where(x => x.IsRunning && x != CurrentProject).Select(x => x.ConnectionConfig.PortName))
                {
                    if (ports.Contains(port))
                        ports.Remove(port);
                }
            }
            return ports;
        }

        /// <summary>
        /// Builds one entry per axis per station. A station without axis info gives a single X1
        /// entry if its servo type is not blank, and none otherwise.
        /// </summary>
        public List<StationConfig> GetStationConfigs()
        {
            List<StationConfig> results = new List<StationConfig>();
            if (_projects.Count > 0)
            {
                foreach (KeyValuePair<byte, Project.Project> kp in _projects)
                {
                    if (kp.Value.DeviceInfo.MotorBaiscInfos == null || kp.Value.DeviceInfo.MotorBaiscInfos.Count == 0)
                    {
                        if (string.IsNullOrWhiteSpace(kp.Value.DeviceInfo.Servotype))
                            continue;
                        StationConfig config = new StationConfig();
                        config.StationNo = kp.Key;
                        config.MotionNo = ServoAxis.X1;
                        config.SerialType = kp.Value.DeviceInfo.Servotype;
                        results.Add(config);
                        continue;
                    }
                    foreach (KeyValuePair<ServoAxis, MotorBasicInfo> k in kp.Value.DeviceInfo.MotorBaiscInfos)
                    {
                        StationConfig config = new StationConfig();
                        config.StationNo = kp.Key;
                        config.MotionNo = k.Key;
                        config.SerialType = kp.Value.DeviceInfo.Servotype;
                        results.Add(config);
                    }
                }
            }
            return results;
        }

        public void UpdateCurrent(StationConfig config)
        {
            if (config == null)
                return;
            if (_projects.ContainsKey(config.StationNo))
            {
                CurrentStationNo = config.StationNo;
                // CurrentProject now resolves to the station from the config.
                CurrentProject.CurrentAxis = config.MotionNo;
                ReloadParams();
            }
        }

        private void ReloadParams()
        {
            if (CurrentProject != null)
            {
                // Parameters are read only once per project. The three events are raised anyway,
                // even when there is no current project.
                if (!CurrentProject.ParamsLoaded)
                {
                    CurrentProject.InitCurrentParameter();
                    CurrentProject.ReadAllParams();
                }
            }
            ServoEvents.DeviceChanged?.Invoke(null, new EventArgs());
            ServoEvents.ParamsLoaded?.Invoke(null, new EventArgs());
            ServoEvents.ParamMenuLoaded?.Invoke(null, null);
        }

        public void CloseMain()
        {
            // Closes the connection form, then closes the current project, then disposes the
            // shared parameter library.
            CurrentProject?.ConnManager?.CloseForm();
            CloseProject();
            ServoProject.ParaLibZip.Dispose();
        }

        public void CloseCurrent()
        {
            if(CurrentProject == null)
                return;
            // Unlike CloseProject, this removes before disposing, picks the first enumerated key
            // as the next current station, and reloads parameters instead of polling.
            _projects.TryRemove(CurrentStationNo, out Project.Project p);
            p?.Dispose();
            CurrentStationNo = (byte)(_projects.Count > 0 ? _projects.First().Key : 0);
            ReloadParams();
        }

        public void SetCheckState(bool flag)
        {
            _checkFlag = flag;
        }

        public void SoftEnable(byte slave)
        {
            // Refused while trial-run enable is on. Otherwise the axis run state is toggled, and
            // after a 40 ms pause the status is polled so the new state shows.
            if (States[CurrentStationNo, (ServoAxis)slave].EnableState == true)
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭试运行使能"));
                return;
            }
            CurrentProject.SoftEnable(slave, !States[CurrentStationNo, (ServoAxis)slave].IsRun);
            System.Threading.Thread.Sleep(40);
            CheckStates();
        }

        public void SoftEnable(ServoAxis slave)
        {
            SoftEnable((byte)slave);
        }

        public void SoftEnable(bool flag)
        {
            if (CurrentProject != null)
            {
                // Same check as the per-axis overload, but it applies the flag to the whole
                // current project.
                if (States.Current.EnableState == true)
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭试运行使能"));
                    return;
                }
                CurrentProject.SoftEnable(flag);
                System.Threading.Thread.Sleep(40);
                CheckStates();
            }
        }

        public void UpdateDeviceInfo(byte staNo)
        {
            // Unknown station numbers are ignored.
            if (!_projects.ContainsKey(staNo))
                return;
            _projects[staNo].UpdateDeviceInfo();
        }
    }
}
