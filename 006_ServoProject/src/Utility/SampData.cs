using System;
using System.Collections.Generic;

namespace Servo.Project.Utility;

public class SampData {
    /// <summary>
    /// 数据幅值长度
    /// </summary>
    public List<short> SampleChannel = new List<short>();

    /// <summary>
    /// 数据获取的通道名
    /// </summary>
    public readonly string[] Colors = { "Blue", "Blue", "Blue", "Blue" };

    /// <summary>
    /// 实际通道数据名称，长度由下发的SampleChannel决定
    /// </summary>
    public string[] Names = { "", "", "Gain |[db]", "Phase|[deg]" };

    /// <summary>
    /// 机械特性频率波形
    /// </summary>
    public List<Double> Dada_Refer1 = new List<Double>();

    /// <summary>
    /// 机械特性相位波形
    /// </summary>
    public List<Double> Dada_Refer2 = new List<Double>();

    /// <summary>
    /// 数据的长度由SampleChanel决定
    /// </summary>
    public List<List<Double>> DataSampled = new List<List<Double>>();

    /// <summary>
    /// 发送数据
    /// </summary>
    public List<Double> Frequence = new List<Double>();

    /// <summary>
    /// 轴号
    /// </summary>
    public int AxisNum;

    /// <summary>
    /// 判断机械特性数据是否存在
    /// </summary>
    /// <returns></returns>
    public bool IsDataZone() {
        // Despite its name, this returns true when there is no sampled data.
        return DataSampled.Count == 0;
    }
}
