/*
 * Loads motor code and type pairs from XML and looks up a type by motor code.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Servo.BaseTool.Tools;

namespace Servo.Project.Utility;

public class MotorInfo
{
    public string MotorCode { get; set; }
    public string Type { get; set; }
}

public class MotorInformation
{
    [XmlArrayItem(typeof(MotorInfo))] public List<MotorInfo> DS3E = new();
    public List<MotorInfo> DS3_5BCEL = new();

    public void ReadMotorType(Stream stream)
    {
        // Only DS3_5BCEL is replaced; a null load leaves it unchanged.
        var ms = XmlHelper.LoadXml<MotorInformation>(stream);
        if (ms != null)
        {
            DS3_5BCEL = ms.DS3_5BCEL;
        }
    }

    /// <summary>
    /// 没有找到返回空
    /// </summary>

    public string GetMotorName(string motorCode)
    {
        var index = DS3_5BCEL.FindIndex(item => item.MotorCode == motorCode);
        // An unknown code returns an empty string.
        return index == -1 ? "" : DS3_5BCEL[index].Type;
    }
}
