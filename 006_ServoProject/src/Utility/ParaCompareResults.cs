/*
 * Holds the result of comparing parameters between two projects. It carries servo and motor series
 * strings and a Group list of DifParaData entries, each pairing a parameter's raw-project value
 * and axis with those of the compared project.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.Project.Utility;

/// <summary>
/// 参数对比的数据
/// </summary>
public class ParaCompareResults
{
    public string ServoSerial; //!安川有三个
    public string MotoSerial; //!安川有三个

    /// <summary>
    /// XmlArrayItem makes each list element serialize as a DifParaData element.
    /// </summary>
    [XmlArrayItem(typeof(DifParaData))] public List<DifParaData> Group = new();
}

/// <summary>
/// 参数对比的数据项
/// </summary>
public class DifParaData
{
    public string SerialNumber { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// 原始工程编号数据
    /// </summary>
    public string RawData { get; set; }

    /// <summary>
    /// 原始工程轴号
    /// </summary>
    public string RawAxis { get; set; }

    /// <summary>
    /// 对比工程编号数据
    /// </summary>
    public string ComparaData { get; set; }

    /// <summary>
    /// 对比工程轴号
    /// </summary>
    public string ComparaAxis { get; set; }

    public bool IsReadOnly { get; set; }

    /// <summary>
    /// 0:不变，1：当退出id5方式变化才可生效;2:断电后发送开始编码设定后生效;3：只在伺服断电后生效
    /// 4：modbus等通讯地址 5.电源重启生效
    /// </summary>
    public int ChangeState { get; set; }

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create entries when reading.
    /// </summary>
    public DifParaData()
    {
    }

    public DifParaData(string serialnumber, string name, string rawdata, string rawAxis, string comparadata,
        string comparaAxis, bool isreadOnly, int changeState)
    {
        SerialNumber = serialnumber;
        Name = name;
        RawData = rawdata;
        RawAxis = rawAxis;
        ComparaData = comparadata;
        ComparaAxis = comparaAxis;
        IsReadOnly = isreadOnly;
        ChangeState = changeState;
    }
}
