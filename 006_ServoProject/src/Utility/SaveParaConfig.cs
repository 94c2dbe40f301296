using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.Project.Utility;

/// <summary>
/// SavedSetting 机械特性配置保存 Name配置名称 Path配置文件路径
/// </summary>
public class SavedSetting {
    public SavedSetting() {
    }

    /// <summary>
    /// 配置名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 配置保存路径
    /// </summary>
    public string Path { get; set; }
}

public class SaveParaConfig {
    public SaveParaConfig() {
    }

    /// <summary>
    /// 配置集合
    /// </summary>
    [XmlArrayItem(typeof(Config))] public List<Config> SaveConfig = new List<Config> { };
}

/// <summary>
/// Config 机械特性参数配置 Name配置名称
/// </summary>
public class Config {
    public string SamplingRatio;
    public int SamplingMode;
    public int SampleAxis;
    public string SamplingFre;
    public string SamplingNum;

    public Config() {
        Name = string.Empty;
        SamplingRatio = string.Empty;
        SamplingFre = string.Empty;
        SamplingNum = string.Empty;
        TriggerThreshold = string.Empty;
    }

    /// <summary>
    /// 配置名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 通道配置
    /// </summary>
    [XmlArrayItem(typeof(string))] public List<string> SamplingChannal = new List<string>();

    /// <summary>
    /// 通道颜色
    /// </summary>
    [XmlArrayItem(typeof(string))] public List<string> ChannelColor = new List<string>();

    /// <summary>
    /// 通道配置
    /// </summary>
    [XmlArrayItem(typeof(short))] public List<short> ChannelConfig = new List<short>();

    /// <summary>
    /// 通道轴号
    /// </summary>
    [XmlArrayItem(typeof(short))] public List<short> ChannelStationNo = new List<short>();

    /// <summary>
    /// 触发通道
    /// </summary>
    public short TriggerChannel;

    /// <summary>
    /// 触发阈值
    /// </summary>
    public string TriggerThreshold;

    /// <summary>
    /// 触发条件
    /// </summary>
    public int TriggerCondition;
}
