/*
 * Shared types for waveform sampling: sample data types, sampling states, virtual channel data,
 * recorded real-time segments and curve display attributes. RealTimeDataSave holds a list of
 * RealTimeDatas segments and stores it as one XML file through XMLFile. ReadSampeDates replaces
 * the list with the one in the file. SaveSampeDate appends one segment and writes the whole list
 * again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CommonLib;

namespace Servo.WaveformCurve
{
    /// <summary>
    /// 采样数据类型
    /// </summary>
    public enum SampleDataType
    {
        FLOAT = 0,
        INT32,
        UINT32,
        DOUBLE,
        INT64,
        UINT64,
        IQ16,
        IQ24,
        IQ31
    }

    /// <summary>
    /// 采样状态（0x1F15），DONE为3，按值比较
    /// </summary>
    public enum SampleStat
    {
        OFF = 0x00,
        RESET = 0x01,
        WAITRIG = 0x02,
        DONE = 0x03,
        SAMPLING = 0x04
    }

    /// <summary>
    /// 虚拟通道数据：通道号与由实际通道推算的数据
    /// </summary>
    public struct VCInfo
    {
        public int vcVal;
        public List<double> vcData;
    }

    /// <summary>
    /// 虚拟通道在画布中的位置
    /// </summary>
    public class VirtualCurveInfo
    {
        public int CurveIndex { get; set; }
        public string CurveName { get; set; }
        public int CruveVal { get; set; }
    }

    /// <summary>
    /// 实时监控录制的一段数据
    /// </summary>
    public class RealTimeDatas
    {
        public decimal sampFreq { get; set; }
        public decimal times { get; set; }
        public int hour { get; set; }
        public int min { get; set; }
        public int sec { get; set; }
        public string today { get; set; }
        public List<string> ChannelSet = new List<string>();
        public List<List<double>> SampData = new List<List<double>>();
    }

    /// <summary>
    /// 实时监控录制文件（.rsvm）
    /// </summary>
    public class RealTimeDataSave
    {
        public List<RealTimeDatas> saveSampData = new List<RealTimeDatas>();

        public void ReadSampeDates(string filepath)
        {
            // The instance is passed as an object by ref so that XMLFile.Read can hand back the
            // object it built. If the read fails, the method returns and the current list stays as
            // it was.
            object o = this;
            if (!XMLFile.Read(ref o, filepath)) return;
            // Only the list is taken from the object that was read. Any other state of this
            // instance is kept.
            saveSampData = ((RealTimeDataSave)o).saveSampData;
        }

        public void SaveSampeDate(RealTimeDatas data, string filepath)
        {
            // The segment is added to the list in memory, so the file gets every segment added so
            // far. To keep the records already in a file, call ReadSampeDates on the same instance
            // before saving.
            saveSampData.Add(data);
            // The old file is removed before the whole current list is written again.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            XMLFile.Write(this, filepath);
        }
    }

    /// <summary>
    /// 曲线名称、颜色、是否显示与显示轴
    /// </summary>
    public class CurveAttr
    {
        public List<string> Names = new List<string>();
        public List<Color> Colors = new List<Color>();
        public List<bool> Shown = new List<bool>();
        public List<int> DiaplayAxis = new List<int>();
    }
}
