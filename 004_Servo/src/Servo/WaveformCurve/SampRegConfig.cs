/*
 * Loads each servo series' list of sampling registers from SampRegVal.xml and turns it into
 * display items. SampRegConfig mirrors the XML. RealRegConfig.ReadSampRegs reads it and calls
 * ConvertItem, which picks the Chinese or English name by the current language and turns each
 * hexadecimal register address into a decimal string. The language is fixed at conversion time, so
 * a later language switch needs a new read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonLib;
using System.Windows.Forms;
using Servo;
using Servo.WaveformCurve;
using SFCModule.Utility;


namespace Servo.WaveformCurve
 {
    /// <summary>
    /// 采样寄存器的值。
    /// </summary>
    public class SingleVal
    {
        /// <summary>
        /// 中文名
        /// </summary>
        public string Name,Name_En;
        /// <summary>
        /// 寄存器地址
        /// </summary>
        public string Val;
    }

    /// <summary>
    /// 一个序列组合的采样寄存器列表。
    /// </summary>
    public class EverySerial
    {
        /// <summary>
        /// 伺服序列
        /// </summary>
        public string Serial;
        /// <summary>
        /// 寄存器集合
        /// </summary>
        [XmlArrayItem]
        public List<SingleVal> Regs = new List<SingleVal>();
    }

    /// <summary>
    /// 采样寄存器配置
    /// </summary>
    public class SampRegConfig
    {
        /// <summary>
        /// 采样寄存器集合列表
        /// </summary>
        [XmlArrayItem]
        public List<EverySerial> Serials = new List<EverySerial>();

        /// <summary>
        /// 读取采样寄存器的配置文件
        /// </summary>
        public void ReadRegVal()
        {

            object o = this;
            Project.ReadLib(ref o, "SampRegVal.xml");
            // Only Serials is copied back from the object that ReadLib fills.
            Serials = (o as SampRegConfig).Serials;
        }

        /// <summary>
        /// The output keeps the same order of series and registers as the XML, one RealEverySerial
        /// per EverySerial.
        /// </summary>
        public RealRegConfig ConvertItem()
        {
            RealRegConfig real = new RealRegConfig();
            for (int i = 0; i < Serials.Count; i++)
            {
                RealEverySerial real1 = new RealEverySerial();
                for (int j = 0; j < Serials[i].Regs.Count; j++)
                {
                    string s;
                    // Any language other than zh-CHS uses Name_En.
                    if (Lang.Nation == "zh-CHS")
                    {
                        s = Serials[i].Regs[j].Name;
                    }
                    else
                    {
                        s = Serials[i].Regs[j].Name_En;
                    }

                    string s1;
                    // Val is written as hexadecimal digits and is parsed as base 16,
                    // so "100" becomes 256.
                    int te = Convert.ToInt32(Serials[i].Regs[j].Val, 16);
                    // Text that is not valid hexadecimal makes Convert.ToInt32 throw a
                    // FormatException, which is not caught here.
                    s1 = te.ToString();
                    real1.CombReg.Add(new ItemStruct(s, s1));
                }
                real1.Serial = Serials[i].Serial;
                real.Serials.Add(real1);
            }
            return real;

        }

    }
    /// <summary>
    /// 一个序列组合的采样寄存器列表。
    /// </summary>
    public class RealEverySerial
    {
        /// <summary>
        /// 伺服序列
        /// </summary>
        public string Serial;
        /// <summary>
        /// 寄存器集合
        /// </summary>
        public  List<ItemStruct> CombReg = new List<ItemStruct>();
    }
    public class RealRegConfig
    {
        /// <summary>
        /// 采样寄存器集合列表
        /// </summary>
        public List<RealEverySerial> Serials = new List<RealEverySerial>();

        /// <summary>
        /// 读取采样寄存器的配置文件
        /// </summary>
        public void ReadSampRegs()
        {

            SampRegConfig config = new SampRegConfig();
            config.ReadRegVal();
            // Replaces any series already held with the newly converted list.
            Serials = config.ConvertItem().Serials;
        }
    }
}
