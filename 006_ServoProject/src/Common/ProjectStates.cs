/*
 * Tracks alarm, enable and status flags for each station and axis pair, creating an entry the
 * first time a pair is requested. Every effective change to an entry raises PrjStatesChanged with
 * its station and axis, and Current resolves the entry for ProjectManager's current station and
 * axis.
 */
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using ServoView;
using System.Collections.Generic;
using System.Linq;

namespace Servo.Project.Common
{
    public class ProjectStates
    {
        public List<ServoStatesConnection> ServoStates { get; set; } = new List<ServoStatesConnection>();


        /// <summary>
        /// Looking up a missing pair adds a new entry, so the getter never returns null; AddState
        /// does the same without returning it.
        /// </summary>
        public ServoStatesConnection this[byte staNo, ServoAxis axis]
        {
            get
            {
                var state = ServoStates.FirstOrDefault(x => x.StationNo == staNo && x.ServoAxis == axis);
                if (state == null)
                {
                    state = new ServoStatesConnection();
                    state.StationNo = staNo;
                    state.ServoAxis = axis;
                    ServoStates.Add(state);
                }
                return state;
            }
        }

        /// <summary>
        /// Null only when no project is open.
        /// </summary>
        public ServoStatesConnection Current
        {
            get
            {
                if (ProjectManager.Instance.CurrentProject == null)
                {
                    return null;
                }
                byte staNo = ProjectManager.Instance.CurrentStationNo;
                var axis = ProjectManager.Instance.CurrentProject.CurrentAxis;
                return this[staNo, axis];
            }
        }

        public void AddState(byte staNo, ServoAxis axis)
        {
            var state = ServoStates.FirstOrDefault(x => x.StationNo == staNo && x.ServoAxis == axis);
            if (state == null)
            {
                state = new ServoStatesConnection();
                state.StationNo = staNo;
                state.ServoAxis = axis;
                ServoStates.Add(state);
            }
        }
    }

    public class ServoStatesConnection
    {
        public byte StationNo { get; set; }

        public ServoAxis ServoAxis { get; set; }

        /// <summary>
        /// AlarmState and EnableState notify listeners only when the value actually changes.
        /// </summary>
        public bool AlarmState
        {
            get => _alarmState;
            set
            {
                if (_alarmState != value)
                {
                    _alarmState = value;
                    Update();
                }
            }
        }

        public bool EnableState
        {
            get => _enableState;
            set
            {
                if (_enableState != value)
                {
                    _enableState = value;
                    Update();
                }
            }
        }

        public bool IsRun => ContainsState(Enums.ServoStatus.Run);

        public bool IsBb => ContainsState(Enums.ServoStatus.Idle);

        public bool IsError => ContainsState(Enums.ServoStatus.Error);

        public bool IsPot => ContainsState(Enums.ServoStatus.Pot);

        public bool IsPowerOff => ContainsState(Enums.ServoStatus.PowerOff);
        public bool IsNot => ContainsState(Enums.ServoStatus.Not);

        public bool IsRse => ContainsState(Enums.ServoStatus.Rse);
        public bool IsSTO => ContainsState(Enums.ServoStatus.STO);

        public bool IsUnComm => ContainsState(Enums.ServoStatus.UnComm);
        public bool IsUsb => ContainsState(Enums.ServoStatus.USBPower);

        /// <summary>
        /// When the old status has Error, Rse, PowerOff or UnComm and the new one contains Idle,
        /// device information for the station is read again before the value is stored.
        /// </summary>
        public Enums.ServoStatus ServoState
        {
            private get => _servoState;
            set
            {
                if (_servoState != value)
                {
                    if (IsError || IsRse || IsPowerOff || IsUnComm)
                    {
                        if ((value & Enums.ServoStatus.Idle) == Enums.ServoStatus.Idle)
                        {
                            ProjectManager.Instance.UpdateDeviceInfo(StationNo);  //读取设备信息
                        }
                    }
                    _servoState = value;
                    Update();
                }
            }
        }

        /// <summary>
        /// Starts as UnComm, so IsUnComm is true until a first status arrives.
        /// </summary>
        private Enums.ServoStatus _servoState = Enums.ServoStatus.UnComm;

        private bool _alarmState;
        private bool _enableState;

        /// <summary>
        /// True only when every bit of s is set: with Run|Error, ContainsState(Run) is true but
        /// ContainsState(Run|Pot) is false.
        /// </summary>
        public bool ContainsState(Enums.ServoStatus s)
        {
            return (ServoState & s) == s;
        }

        public void Update()
        {
            ServoEvents.PrjStatesChanged?.Invoke(null, new PrjStatesEventArgs(StationNo, ServoAxis));
        }
    }
}
