/*
 * Deserializes named groups of serial numbers from entries in the parameter library archive into
 * AllTypes. Each MonitorSNXml group holds a name, an _En name and its list of serial numbers.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Servo.Project.Config
{
    public class AllMonitorType
    {
        [XmlArrayItem(typeof(MonitorSNXml))]
        public List<MonitorSNXml> AllTypes = new List<MonitorSNXml>();

        /// <summary>
        /// Replaces AllTypes only when the entry exists, is non-empty and parses to a non-null
        /// result; otherwise the previous list stays.
        /// </summary>
        public   void ReadMonitorXml()
        {
            var stream = ServoProject.ParaLibZip.GetEntry(ConstValue.ServoMonitorXml);
            if (stream != null && stream.Length > 0)
            {
                using (Stream stream1 = stream.Open())
                {
                    var result = XmlHelper.LoadXml<AllMonitorType>(stream1);
                    if (result != null)
                    {
                        this.AllTypes = result.AllTypes;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a different archive entry into the same AllTypes list, so whichever of the two
        /// readers runs last decides its contents.
        /// </summary>
        public   void ReadPortParamsXml()
        {
            var stream = ServoProject.ParaLibZip.GetEntry(ConstValue.ServoPortParamsXml);
            if (stream != null && stream.Length > 0)
            {
                using (Stream stream1 = stream.Open())
                {
                    var result = XmlHelper.LoadXml<AllMonitorType>(stream1);
                    if (result != null)
                    {
                        this.AllTypes = result.AllTypes;
                    }
                }
            }
        }

    }



    public class MonitorSNXml
    {
        public string Name { get; set; }

        public string Name_En { get; set; }

        [XmlArrayItem(typeof(string))]
        public List<string> AllSNs = new List<string>();
    }
}
