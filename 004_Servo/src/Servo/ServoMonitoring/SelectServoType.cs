/*
 * Holds a list of MonitorSNXml groups, each with Name, Name_En and a string list AllSNs, which the
 * two read methods fill from ServoMonitor.xml or ServoPortParams.xml. Each method passes itself to
 * Project.ReadLib by ref as object, then copies AllTypes from whatever object the ref holds
 * afterwards.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.ServoMonitoring
{
    public class MonitorSNXml
    {
        public string Name { get; set; }
        public string Name_En { get; set; }

        [XmlArrayItem(typeof(String))]
        public List<string> AllSNs = new List<string>();
    }
    public class AllMonitorType
    {
        [XmlArrayItem(typeof(MonitorSNXml))]
        public List<MonitorSNXml> AllTypes = new List<MonitorSNXml>();

        /// <summary>
        /// 读取监控XML文件
        /// </summary>
        public void ReadMonitorXML()
        {
            object this1 = this;

            Project.ReadLib(ref this1, "ServoMonitor.xml");
            
            // The cast throws InvalidCastException if ReadLib leaves an object of another type in
            // the ref.
            AllTypes = ((AllMonitorType)this1).AllTypes;
        }
        public void ReadPortParamsXML()
        {
            object this1 = this;

            Project.ReadLib(ref this1, "ServoPortParams.xml");

            AllTypes = ((AllMonitorType)this1).AllTypes;
        }
    }
}
