/*
 * Holds the alarm table loaded from the alarm-info entry of the parameter library archive and
 * shares it through the static Instance. Each ServoAlarmType carries an error code with
 * description, reason and remedy texts, plus _En variants.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Servo.Project.Config
{
    public class AllServoAlarm
    {
         public static readonly AllServoAlarm Instance = new AllServoAlarm();
        [XmlArrayItem]
        public List<ServoAlarmType> AlarmLists = new List<ServoAlarmType>();

        /// <summary>
        /// A missing or empty entry leaves AlarmLists as it was; otherwise the list is replaced
        /// wholesale, not merged.
        /// </summary>
        public   void ReadFromXml()
        {
            var stream = ServoProject.ParaLibZip.GetEntry(ConstValue.AlarmInfoXml);
            if (stream != null && stream.Length > 0)
            {
                using (Stream stream1 = stream.Open())
                {
                    var result = XmlHelper.LoadXml<AllServoAlarm>(stream1);
                    AlarmLists = result.AlarmLists;
                }
            }

        }
    }

    public class ServoAlarmType 
    {
        public string ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string ErrorReason { get; set; }
        public string ErrorResolvent { get; set; }

        public string ErrorDescription_En { get ; set; }
        public string ErrorReason_En { get; set; }
        public string ErrorResolvent_En { get; set; }
    }
}
