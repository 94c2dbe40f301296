/*
 * Describes servo series, their firmware versions and their motor types as read from the
 * ServoSerial.xml library file. The XmlArrayItem attributes set the element types of the lists for
 * XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLib;

namespace Servo.ServoAndMotorInfo
{
    /// <summary>
    /// 伺服型号名称及值
    /// </summary>
    public class ServoType
    {
        public string Name { get; set; }
        public int ModelVal { get; set; }
    }
    /// <summary>
    /// 伺服系列
    /// </summary>
    public class ServoSerial
    {
        /// <summary>
        /// 型号名称
        /// </summary>
        public string SerialName { get; set; }

        /// <summary>
        /// 型号子值
        /// </summary>
        public Int16 SerialVal { get; set; }

        /// <summary>
        /// 特殊编制，需要调用新参数模型
        /// </summary>
        public Int16 SpecialNum { get; set; }

        /// <summary>
        /// 固件版本
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(typeof(string))]
        public List<string> FileVersions = new List<string>();

        /// <summary>
        /// 伺服使用的电机
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(typeof(ServoType))]
        public List<ServoType> Types = new List<ServoType>();

        /// <summary>
        /// 读取具体细分机型的序号
        /// </summary>
        public void ReadServoSerial()
        {
            // The loaded list replaces the static ServoProject.Serials, not any field of this
            // instance. The current list is passed to ReadLib as the starting object.
            object o = ServoProject.Serials;
            Project.ReadLib(ref o, "ServoSerial.xml");
            ServoProject.Serials = o as List<ServoSerial>;
        }
    }
}
