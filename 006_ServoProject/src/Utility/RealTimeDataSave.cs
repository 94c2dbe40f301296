/*
 * Keeps a list of recorded waveforms and round-trips the whole object through one XML file with
 * XmlHelper.
 */
using Servo.BaseTool.Tools;

using System.Collections.Generic;
using System.IO;

namespace Servo.Project.Utility;

/// <summary>
/// RealTimeDataSave :记录实时波形的文件存储 使用xml存储
/// </summary>
public class RealTimeDataSave {
    public List<RealTimeDatas> saveSampData;

    public RealTimeDataSave() {
        saveSampData = new List<RealTimeDatas>();
    }

    /// <summary>
    /// ReadSampleData
    /// 读取实时波形样本数据的xml格式的文件,filepath为文件路径
    /// </summary>
    public void ReadSampleData(string filepath) {
        var model = XmlHelper.LoadXml<RealTimeDataSave>(filepath);
        if(null == model) {
            return;
        }

        // If loading yields nothing, the current list is left untouched.
        saveSampData = model.saveSampData;
    }

    /// <summary>
    /// SaveSampleData
    /// 记录实时波形数据到xml文件格式
    /// </summary>
    public void SaveSampleData(RealTimeDatas version, string filepath) {
        // The record is appended in memory, and then the file is rewritten with every record in
        // the list.
        saveSampData.Add(version);
        if(File.Exists(filepath)) {
            File.Delete(filepath);
        }

        XmlHelper.WriteXml<RealTimeDataSave>(this, filepath);
    }
}
