/*
 * Holds a real-time waveform sampling setup together with its captured data. Per-channel settings
 * are kept as grids of rows by columns, which Init clears and rebuilds with default cells.
 * TranToConfig flattens the grids row by row into a Config, padding each row to four entries, and
 * copies the sampling and trigger fields across unchanged.
 */
using CommunityToolkit.Mvvm.DependencyInjection;

using CustomView;

using Servo.BaseTool;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

namespace Servo.Project.Utility;

public class SampConfigAndData : EventArgs {
    /// <summary>
    /// 配置
    /// </summary>
    public List<List<int>> ChannelConfig = new List<List<int>>();

    /// <summary>
    /// 波形颜色
    /// </summary>
    public List<List<string>> ChannelColor = new List<List<string>>();

    /// <summary>
    /// 锁定状态信息
    /// </summary>
    public List<LockDataSample> LockDataSamplesList = new List<LockDataSample>();

    /// <summary>
    /// 是否显示
    /// </summary>
    public List<List<bool>> ChannelState = new List<List<bool>>();

    /// <summary>
    /// 显示轴
    /// </summary>
    public List<List<int>> DisplayAxis = new List<List<int>>();

    /// <summary>
    /// 采样数据
    /// </summary>
    public List<List<Double>> SampData = new List<List<Double>>();

    /// <summary>
    /// 版本
    /// </summary>
    public int Ver { get; set; }

    /// <summary>
    /// 采样模式
    /// </summary>
    public int SampMode { get; set; }

    /// <summary>
    /// 采样轴
    /// </summary>
    public int SampAxis { get; set; }

    /// <summary>
    /// 采样频率
    /// </summary>
    public string SampFreq { get; set; }

    /// <summary>
    /// 从伺服读取到的采样频率
    /// </summary>
    public double ReadedFreq { get; set; }

    /// <summary>
    /// 采样次数
    /// </summary>
    public string SampTimes { get; set; }

    /// <summary>
    /// 采样间隔
    /// </summary>
    public string SampRatio { get; set; }

    /// <summary>
    /// 触发通道
    /// </summary>
    public short TrigChannel { get; set; }

    /// <summary>
    /// 触发阈值
    /// </summary>
    public string TrigThreshold { get; set; }

    /// <summary>
    /// 触发条件
    /// </summary>
    public int TrigCondition { get; set; }

    /// <summary>
    /// 轴站号
    /// </summary>
    public List<List<short>> StationNo = new List<List<short>>();

    /// <summary>
    /// 虚拟波形
    /// </summary>
    public List<VCInfo> VirtualDataList = new List<VCInfo>();

    /// <summary>
    /// Returns true when the setup is incomplete: a missing frequency, ratio or count string, or a
    /// SampMode of 0. It returns false only when all four are set.
    /// </summary>
    public bool CheckData() {
        if(null == SampFreq || SampMode == 0 || null == SampRatio || null == SampTimes) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the sampling, trigger, colour, channel and station values reach the Config.
    /// ChannelState, DisplayAxis, the lock and virtual data, SampData and Name are not carried
    /// over.
    /// </summary>
    public Config TranToConfig() {
        var con = new Config {
            SamplingFre = SampFreq,
            SamplingNum = SampTimes,
            SamplingMode = SampMode,
            SampleAxis = SampAxis,
            SamplingRatio = SampRatio,
            TriggerChannel = TrigChannel,
            TriggerThreshold = TrigThreshold,
            TriggerCondition = TrigCondition
        };
        ChannelColor.ForEach(item => {
            con.ChannelColor.AddRange(item);
            // Rows shorter than four are padded, e.g. a row of three colours gets one
            // ColorTranslator.ToHtml(Color.Transparent) entry. Rows of four or more are appended
            // unchanged.
            if(item.Count != 4) {
                for(var i = 0; i < 4 - item.Count; i++) {
                    con.ChannelColor.Add(ColorTranslator.ToHtml(Color.Transparent));
                }
            }
        });
        ChannelConfig.ForEach(item => {
            con.ChannelConfig.AddRange(item.ConvertAll(val => (short)val));
            // Channel configs and station numbers are padded with 0 in the same way.
            if(item.Count != 4) {
                for(var i = 0; i < 4 - item.Count; i++) {
                    con.ChannelConfig.Add(0);
                }
            }
        });
        StationNo.ForEach(item => {
            con.ChannelStationNo.AddRange(item);
            if(item.Count != 4) {
                for(var i = 0; i < 4 - item.Count; i++) {
                    con.ChannelStationNo.Add(0);
                }
            }
        });
        return con;
    }

    /// <summary>
    /// Clears every grid, the sampled data and the virtual waves, then adds row lists of col cells
    /// each: channel and axis 0, colour null, hidden, station 0. For example, Init(2, 4) yields two
    /// rows of four. LockDataSamplesList is left as it is.
    /// </summary>
    public void Init(int row, int col) {
        SampData.Clear();
        VirtualDataList.Clear();
        ChannelConfig.Clear();
        ChannelColor.Clear();
        ChannelState.Clear();
        DisplayAxis.Clear();
        StationNo.Clear();
        for(var i = 0; i < row; i++) {
            var a = Enumerable.Repeat(0, col).ToList();
            ChannelConfig.Add(a);
            var b = Enumerable.Repeat<string>(null, col).ToList();
            ChannelColor.Add(b);
            var c = Enumerable.Repeat(false, col).ToList();
            ChannelState.Add(c);
            var d = Enumerable.Repeat(0, col).ToList();
            DisplayAxis.Add(d);
            var e = Enumerable.Repeat((short)0, col).ToList();
            StationNo.Add(e);
        }
    }
}
