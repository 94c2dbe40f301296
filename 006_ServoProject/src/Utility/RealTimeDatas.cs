/*
 * Holds one recorded waveform: sampling frequency and count, a time-of-day stamp, the channel and
 * axis selections, and one sample list per channel.
 */
using System.Collections.Generic;
using System.Linq;

namespace Servo.Project.Utility;

public class RealTimeDatas {
    public decimal sampFreq {
        get;
        set;
    }
    public decimal times {
        get;
        set;
    }
    public int hour {
        get;
        set;
    }
    public int min {
        get;
        set;
    }
    public int sec {
        get;
        set;
    }
    public string today {
        get;
        set;
    }
    public List<string> ChannelSet = new();
    public List<int> AxisSet = new();
    public List<List<double>> SampData = new();

    /// <summary>
    /// Returns true only when at least one channel list holds a sample; no channels, or only empty
    /// ones, gives false.
    /// </summary>
    public bool CheckData() {
        if(SampData.Count == 0) {
            return false;
        }
        if(!SampData.Any(x => x.Count > 0)) {
            return false;
        }
        return true;
    }
}
