/*
 * Instance is created by the type's static initializer, and its constructor loads a list of
 * serials, each with name/value register pairs, from the file named by ConstValue.SampRegValFile.
 * The public setter lets callers swap in another instance.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.Project.Config
{
    public class RegConfig
    {
        public RegConfig()
        {
            Serials = XmlHelper.LoadList<EverySerial>(ConstValue.SampRegValFile);
        }

        public static RegConfig Instance { get; set; } = new RegConfig();

        public List<EverySerial> Serials = new List<EverySerial>();
    }

    public class EverySerial
    {
        public string Serial;
        [XmlArrayItem]
        public List<SingleVal> Regs = new List<SingleVal>();
    }

    public class SingleVal
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
