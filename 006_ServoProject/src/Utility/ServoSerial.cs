/*
 * XML-serialized description of a servo series: its name, three short values, a list of file
 * version strings and its models, each model being a name with an integer value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.Project.Utility
{
   public class ServoSerial
    {
        public string SerialName { get; set; }
        public short SerialVal { get; set; }
        public short SerialType { get; set; }
        public short SpecialNum { get; set; }
        [XmlArrayItem(typeof(string))]
        public List<string> FileVersions = new List<string>();
        [XmlArrayItem(typeof(ServoType))]
        public List<ServoType> Types = new List<ServoType>();
    }

    public class ServoType
    {
        public string Name { get; set; }
        public int ModelVal { get; set; }
    }
}
