/*
 * Loads servo alarm definitions from alarm.xml in the entry assembly's folder into AlarmLists, one
 * ServoAlarmType per alarm entry. Only the section whose language attribute equals Lang.Nation is
 * kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using SFCModule.Utility;
namespace Servo.Alarm
{
    /// <summary>
    /// 伺服故障配置文件对应的数据格式
    /// </summary>
    public class ServoAlarmType
    {
        public ServoAlarmType()
            : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The fourth argument fills ErrorDescription_En and the fifth fills ErrorCare_En.
        /// </summary>
        public ServoAlarmType(string code, string description, string care, string describle, string msg)
        {
            ErrorCode = code;
            ErrorDescription = description;
            ErrorCare = care;
            ErrorDescription_En = describle;
            ErrorCare_En = msg;
        }

        public string ErrorCode;
        public string ErrorDescription;
        public string ErrorCare;
        public string ErrorDescription_En;
        public string ErrorCare_En;
    }

    /// <summary>
    /// 伺服故障文件信息获取类
    /// </summary>
    public class AllServoAlarm
    {
        /// <summary>
        /// This is empty when there is no entry assembly, and the path is then just \alarm.xml with
        /// no folder in front.
        /// </summary>
        private static readonly string _alarmPath = Assembly.GetEntryAssembly() != null
                                                        ? Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)
                                                        : "";

        public void ReadFromXml()
        {
            string filePath = _alarmPath + "\\alarm.xml";
            XmlDocument xmlParser = new XmlDocument();
            // External resources referenced by the file are not resolved.
            xmlParser.XmlResolver = null;
            xmlParser.Load(filePath);
            // Each call replaces the list rather than appending to it, so loading again does not
            // duplicate entries.
            AlarmLists = new List<ServoAlarmType>();
            for (int i = 0; i < xmlParser.ChildNodes.Count; i++)
            {
                XmlNode node = xmlParser.ChildNodes[i];
                foreach (XmlNode type in node.ChildNodes)
                {
                    // Every child of a top-level node must be an element, because the cast throws
                    // otherwise; sections in other languages are skipped.
                    XmlElement element = (XmlElement)type;
                    if (element.GetAttribute("language") != Lang.Nation)
                    {
                        continue;
                    }
                    foreach (XmlNode xmlNode in element.ChildNodes)
                    {
                        XmlNode servodetail = xmlNode;
                        // Each alarm entry needs AlarmID, Care, Description, Description_en and
                        // Care_en children. If one is missing, the indexer returns null and the
                        // InnerText access throws.
                        string code = servodetail["AlarmID"].InnerText;
                        string care = servodetail["Care"].InnerText;
                        string description = servodetail["Description"].InnerText;
                        string describle_en = servodetail["Description_en"].InnerText;
                        string care_en = servodetail["Care_en"].InnerText;
                        AlarmLists.Add(new ServoAlarmType(code, description, care, describle_en, care_en));

                    }

                }
            }
        }
        public List<ServoAlarmType> AlarmLists;
    }
}
