/*
 * Loads a per-baud-rate table from the XML file ConstValue.RTSampFreqFile into the shared
 * Instance. Each BaundRate holds Info entries, and each entry pairs a channel count with a minimum
 * and maximum frequency.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;

using System.Collections.Generic;

namespace Servo.Project.Utility;
public class RTMonitorFreq {
    public List<BaundRate> BaudRates = new List<BaundRate>();

    public static RTMonitorFreq Instance = new RTMonitorFreq();

    public void Read() {
        var dtmonfreq = XmlHelper.LoadXml<RTMonitorFreq>(ConstValue.RTSampFreqFile);
        // When loading yields null, BaudRates becomes an empty list rather than null.
        BaudRates = dtmonfreq?.BaudRates ?? new List<BaundRate>();
    }

}
public class BaundRate {
    public int BaundRateNum {
        get;
        set;
    }
    public string BaundRateStr {
        get;
        set;
    }
    public List<Info> Infos = new List<Info>();
}
public class Info {
    public int ChannelNum {
        get;
        set;
    }
    public int FreqMin {
        get;
        set;
    }
    public int FreqMax {
        get;
        set;
    }
}
