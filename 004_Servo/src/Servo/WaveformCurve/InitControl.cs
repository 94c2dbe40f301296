/*
 * Static helpers that fill the waveform screen's combo boxes and colour buttons to suit the
 * connected drive. InitAllCombox picks one sampling-signal list from RealRegConfig by drive model
 * and keeps it in SampRegVal. InitSampMode builds the trigger modes from a fixed list or from the
 * items of parameter P8-16, and InitSampleFre offers frequency and divisor pairs by series.
 * InitSaveConfig lists saved configuration names from a per-model XML file. InitDisplayAxis and
 * InitColor assign axes and colours in groups of four controls.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;
using SFCModule.Utility;
using Servo.ServoPara;
using SFCModule;
using Servo.ServoAndMotorInfo;
using static Servo.ServoProject;

namespace Servo.WaveformCurve
{
    /// <summary>
    /// 初始化控件
    /// </summary>
    class InitControl
    {
       
        // 采样信号种类
        public static List<ItemStruct> SampRegVal = new List<ItemStruct>(); 
            
        /// <summary>
        /// When true, DS3 drives skip the first list and fall through to the later branches.
        /// </summary>
        public static bool IsDs3Float = false;
        
        /// <summary>
        ///  init all combox
        /// </summary>
        public static void InitAllCombox(List<ComboBox> data)
        {
            var realReg = new RealRegConfig();
            // Must be loaded before Serials is indexed below.
            realReg.ReadSampRegs();

            // Called before ServoType and SerMotInfo are read below.
            ServoInformation.JudegeServoSerial();
            List<ItemStruct> sampRegVal;
            //DS3系列 带PNA的不带AD采样
            if (ServoInformation.ServoType == ServoModel.DS3 && ServoInformation.SerMotInfo.Servotype != "DS3-20P2-PNA"
                && ServoInformation.SerMotInfo.Servotype != "DS3-20P4-PNA" 
                && ServoInformation.SerMotInfo.Servotype != "DS3-20P7-PTA" && !IsDs3Float)
            {
                sampRegVal =  realReg.Serials[0].CombReg;
            }
            else if (ServoInformation.ServoType == ServoModel.DS5C)// 1.44 DS5C
            {
                sampRegVal = realReg.Serials[1].CombReg;
            }
            else if (ServoInformation.ServoType >= ServoModel.DS5E)//1.51以后
            {
                sampRegVal = realReg.Serials[2].CombReg;
                if (ServoInformation.VersionAfter365C() == false)
                {
                    // Removes the third entry from the loaded list when VersionAfter365C is false,
                    // so that list needs at least three entries.
                    sampRegVal.RemoveAt(2);
                }
            }
            else
            {
                sampRegVal =  realReg.Serials[3].CombReg;
            }

            SampRegVal = sampRegVal;
            foreach (var item in data)
            {
                Utility.InitCombox(item , sampRegVal);
            }
           
        }

        //触发模式
        public static void InitSampMode(ComboBox data)
        {
            var sampleModelList = new List<ItemStruct>
            {
                new ItemStruct($"1-{Lang.Tr("手动触发")}", 1),
                new ItemStruct($"2-{Lang.Tr("运动触发")}", 2),
                new ItemStruct($"3-{Lang.Tr("条件触发")}", 3),
                new ItemStruct($"4-{Lang.Tr("使能触发")}", 4),
                new ItemStruct($"5-{Lang.Tr("信号触发")}", 5),
                new ItemStruct($"6-{Lang.Tr("报警触发")}", 6)
            };
            // When Check() is true or P8-16 is missing, the fixed list gets mode 7, plus mode 8 if
            // Check2() is true.
            if (ServoInformation.SerMotInfo.Check() || !BackgroundProject.AllParas.IsExist("P8-16"))
            {
                sampleModelList.Add(new ItemStruct($"7-{Lang.Tr("点动触发")}", 7));

                if (ServoInformation.SerMotInfo.Check2())
                {
                    sampleModelList.Add(new ItemStruct($"8-{Lang.Tr("关使能触发")}", 8));//8-关使能触发;
                }
            }
            else
            {
                var P816 = BackgroundProject.AllParas.FindParam("P8-16");
                // If P8-16 exists but has no items, only serial number 31 adds mode 8; otherwise
                // its items replace the whole list, modes 1 to 6 included.
                if (P816.Items.Count == 0)
                {
                   if(BackgroundProject.SData.ServoSerialNum == 31)
                    sampleModelList.Add(new ItemStruct($"8-{Lang.Tr("关使能触发")}", 8));//8-关使能触发;
                }
                else
                {
                    sampleModelList = P816.Items;
                }
            }
            Utility.InitCombox(data, sampleModelList);
        }

        //采样频率
        public static void InitSampleFre(ComboBox data)
        {
            // Each value divides the first entry's rate, and every table ends at 100; in this
            // table for series 51 and above, 9 gives 36000/9 = 4000.
            ItemStruct[] Fre;
            if (ServoInformation.SerMotInfo.Servoseries >= 51)
            {
               Fre = new ItemStruct[]
                    {
                        new ItemStruct("36000", 1),
                        new ItemStruct("18000", 2),
                        new ItemStruct("12000", 3),
                        new ItemStruct("9000", 4),
                        new ItemStruct("6000", 6),
                        new ItemStruct("4000", 9),
                        new ItemStruct("3600", 10),
                        new ItemStruct("2000", 18),
                        new ItemStruct("1000", 36),
                        new ItemStruct("600", 60),
                        new ItemStruct("400", 90),
                        new ItemStruct("200", 180),
                        new ItemStruct("100", 360)
                };
                Utility.InitCombox(data, Fre);
                return;
            }
            else if (ServoInformation.SerMotInfo.Servoseries == 31)
            {
                // Series 31 uses a 24000 base, e.g. value 8 gives 3000.
                Fre = new ItemStruct[]
                {
                    new ItemStruct("24000", 1),
                    new ItemStruct("12000", 2),
                    new ItemStruct("8000", 3),
                    new ItemStruct("6000", 4),
                    new ItemStruct("4000", 6),
                    new ItemStruct("3000", 8),
                    new ItemStruct("2400", 10),
                    new ItemStruct("2000", 12),
                    new ItemStruct("1000", 24),
                    new ItemStruct("600", 40),
                    new ItemStruct("400", 60),
                    new ItemStruct("200", 120),
                    new ItemStruct("100", 240)
                };
                Utility.InitCombox(data, Fre);
                return;
            }
            else
            {
                // Other series use an 8000 base, e.g. value 10 gives 800.
                Fre = new ItemStruct[]
                {
                    new ItemStruct("8000",1),
                    new ItemStruct("4000",2),
                    new ItemStruct("2000",4),
                    new ItemStruct("1000",8),
                    new ItemStruct("800",10),
                    new ItemStruct("400",20),
                    new ItemStruct("200",40),
                    new ItemStruct("100",80)
                };
                Utility.InitCombox(data, Fre);
            }
        }

        public static void InitColor(List<Button> data)
        {
            // The increment adds three and then one, so i steps by four and each group of four
            // buttons gets red, blue, green and black; the count is expected to be a multiple of
            // four.
            for (int i = 0; i < data.Count; i += 3 ,i++)
            {
                data[i].BackColor = Color.Red;
                data[i+1].BackColor = Color.Blue;
                data[i+2].BackColor = Color.Green;
                data[i+3].BackColor = Color.Black;
            }
        }

        //configName
        public static void InitSaveConfig(ComboBox data)
        {
            //存储DS3和DS3E以及DS3E对应的固件
            string serialModel = ServoInformation.SerMotInfo.Servotype;
            // Series 31 and 30 override the model name, so series 30 reads
            // DS3_<firmware>_Config.xml under the startup path, while other drives use their type
            // string.
            if (ServoInformation.SerMotInfo.Servoseries == 31)
            {
                serialModel = "DS3E_L";
            }
            if (ServoInformation.SerMotInfo.Servoseries == 30)
            {
                serialModel = "DS3";
            }
            string path = string.Format(@"{0}/{1}_{2}_Config.xml", Application.StartupPath,serialModel,ServoInformation.SerMotInfo.Firmversion);
            object saveConfigInfo = new SaveParaConfig();
            // A missing file leaves the combo box as it was.
            if (!System.IO.File.Exists(path)) return;
            XMLFile.Read(ref saveConfigInfo, path);
            var saveInfo = saveConfigInfo as SaveParaConfig;
            var itemsList = new List<ItemStruct>();
            foreach (var item in saveInfo.SaveConfig)
            {
                // Only the name is copied; the item value is not set.
                var value = new ItemStruct { Name = item.Name};
                itemsList.Add(value);
            }
            Utility.InitCombox(data, itemsList);
        }

        //示波器轴选择
        public static void InitDisplayAxis(List<ComboBox> datas)
        {
            // Each item's value is the zero-based axis index.
            var channelId = new[]
            {
                new ItemStruct("Axis1", 0),
                new ItemStruct("Axis2", 1),
                new ItemStruct("Axis3", 2),
                new ItemStruct("Axis4", 3)
            };

            foreach (var item in datas)
            {
                Utility.InitCombox(item,channelId);
            }

            for (int i = 0; i < datas.Count; i += 3, i++)
            {
                // Each group of four combo boxes preselects Axis1 to Axis4 in order, stepping by
                // four as InitColor does.
                datas[i].SelectedIndex = 0;
                datas[i + 1].SelectedIndex = 1;
                datas[i + 2].SelectedIndex = 2;
                datas[i + 3].SelectedIndex = 3;
            }
        }

    }
}
