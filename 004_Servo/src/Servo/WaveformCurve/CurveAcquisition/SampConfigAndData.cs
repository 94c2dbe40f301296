using System;
using System.Collections.Generic;
using System.Drawing;

using CommonLib;
using SFCModule.Utility;

namespace Servo.WaveformCurve.CurveAcquisition
{
    /// <summary>
    /// Event data for one sampling run: the sampling settings plus per-group lists, where each
    /// inner list is one channel group.
    /// </summary>
    public class SampConfigAndData : EventArgs
    {
        /// <summary> Array of sample d.  </summary>
        public List<List<double>> SampData = new List<List<double>>();

        /// <summary> The channel state.  </summary>
        public List<List<bool>> ChannelState = new List<List<bool>>();

        /// <summary> The channel color.  </summary>
        public List<List<string>> ChannelColor = new List<List<string>>();

        /// <summary> The display axis.  </summary>
        public List<List<int>> DisplayAxis = new List<List<int>>();

        /// <summary> The channel configuration.  </summary>
        public List<List<int>> ChannelConfig = new List<List<int>>();

        /// <summary> The sample mode.  </summary>
        public int SampMode { get; set; }

        /// <summary> The sample frequency.  </summary>
        public string SampFreq { get; set; }

        /// <summary> The sample times.  </summary>
        public string SampTimes { get; set; }

        /// <summary> The sample ratio.  </summary>
        public string SampRatio { get; set; }

        public List<VCInfo> VirtualDataList = new List<VCInfo>();

        /// <summary> Returns true when any sampling setting is missing.  </summary>
        public bool CheckData()
        {
            // A SampMode of 0 counts as unset, the same as a null string.
            return this.SampFreq == null || this.SampMode == 0 || this.SampRatio == null || this.SampTimes == null;
        }

        /// <summary> Builds a sampling configuration; every channel group is padded to four entries.  </summary>
        public Config TranToConfig(Config s)
        {
            // Only SamplingChannal is taken from s; every other setting comes from this object.
            Config con = new Config
            {
                SamplingFre = this.SampFreq,
                SamplingNum = this.SampTimes,
                SamplingMode = this.SampMode,
                SamplingRatio = this.SampRatio,
                SamplingChannal = s.SamplingChannal
            };

            foreach (List<string> colors in this.ChannelColor)
            {
                con.ChannelColor.AddRange(colors);
                // Groups longer than four are copied whole, not trimmed, so the flat list keeps a
                // stride of four only while no group exceeds four. For example, three colors get
                // one transparent entry.
                for (int i = colors.Count; i < 4; i++)
                {
                    con.ChannelColor.Add(ColorTranslator.ToHtml(Color.Transparent));
                }
            }

            foreach (List<int> config in this.ChannelConfig)
            {
                // The int values are narrowed to short in the default unchecked context, so values
                // outside -32768..32767 wrap.
                con.ChannelConfig.AddRange(config.ConvertAll(v => (short)v));
                for (int i = config.Count; i < 4; i++)
                {
                    con.ChannelConfig.Add((short)0);
                }
            }

            return con;
        }
    }
}
