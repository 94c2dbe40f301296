/*
 * Defines the objects that the status register library file deserializes into. Limitbtn names the
 * two jog directions. AutoTuneParas holds a list of registers, each with its value table and text
 * in two languages, plus a list of related parameter names. ReadStatusRegisterTypeXml lets
 * Project.ReadLib build a new instance from the file and then copies its two lists over its own.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.AutomaticTuning
{
    /// <summary>
    /// 点动按钮方向
    /// </summary>
    public enum Limitbtn
    {
        Forward,
        Reverse
    }

    /// <summary>
    /// 自整定状态寄存器与相关参数（参数库NewStatusRegister.xml）
    /// </summary>
    public class AutoTuneParas
    {
        [XmlArrayItem(typeof(ServoStatusRegister))]
        public List<ServoStatusRegister> AllRegisterTypes = new List<ServoStatusRegister>();

        public List<string> RelatedParas = new List<string>();

        public void ReadStatusRegisterTypeXml()
        {
            // The instance is boxed so ReadLib can replace it. If the entry is missing or fails to
            // parse, o still refers to this object and the lists stay unchanged.
            object o = this;
            Project.ReadLib(ref o, "NewStatusRegister.xml");
            AllRegisterTypes = ((AutoTuneParas)o).AllRegisterTypes;
            RelatedParas = ((AutoTuneParas)o).RelatedParas;
        }
    }

    public class ServoStatusRegister
    {
        public string SerialNumber { get; set; }
        public string NumberInfo { get; set; }
        public string NumberInfo_En { get; set; }

        [XmlArrayItem(typeof(StatusValue))]
        public List<StatusValue> StatusValue = new List<StatusValue>();
    }

    public class StatusValue
    {
        public int Value { get; set; }
        public string Commentate { get; set; }
        public string Commentate_En { get; set; }
        public string Classified { get; set; }
        public string Classified_En { get; set; }
    }
}
