/*
 * Holds servo drive alarm entries. Each entry has a code plus description, cause and remedy text,
 * in a default form and an English form. The whole list is loaded from AlarmInfo.xml through
 * Project.ReadLib.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.Alarm
{
    public class ServoAlarmType
    {
        public string ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string ErrorReason { get; set; }
        public string ErrorResolvent { get; set; }
        public string ErrorDescription_En { get; set; }
        public string ErrorReason_En { get; set; }
        public string ErrorResolvent_En { get; set; }
    }

    public class AllServoAlarm
    {
        [XmlArrayItem]
        public List<ServoAlarmType> AlarmLists = new List<ServoAlarmType>();

        public void ReadFromXml()
        {
            object obj = this;
            // obj is passed by ref so ReadLib can hand back a different object. Only that object's
            // AlarmLists is kept, replacing this instance's list.
            Project.ReadLib(ref obj, "AlarmInfo.xml");
            AlarmLists = ((AllServoAlarm)obj).AlarmLists;
        }
    }
}
