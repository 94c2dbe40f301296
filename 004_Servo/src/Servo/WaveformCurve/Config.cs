/*
 * Holds plain data classes for XML serialization of saved waveform sampling setups. Each Config
 * names one setup, keeping its sampling settings as text plus per-channel lists, and
 * SaveParaConfig holds the list of setups.
 */
using System;
using System.Collections.Generic;

namespace Servo.WaveformCurve
{
    public class Config
    {
        public string Name;
        public string SamplingRatio;
        public int SamplingMode;
        public string SamplingFre;
        public string SamplingNum;
        [System.Xml.Serialization.XmlArrayItem(typeof(string))]
        public List<string> SamplingChannal = new List<string>();
        [System.Xml.Serialization.XmlArrayItem(typeof(string))]
        public List<string> ChannelColor = new List<string>();
        /// <summary>
        /// Channel entries serialize as Int16 elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(typeof(System.Int16))]
        public List<short> ChannelConfig = new List<short>();
    }

    public class SaveParaConfig
    {
        [System.Xml.Serialization.XmlArrayItem(typeof(Config))]
        public List<Config> SaveConfig = new List<Config>();
    }
}
