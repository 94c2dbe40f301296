/*
 * Runs a swept-frequency excitation test on the drive over Modbus and turns the sampled command
 * and feedback channels into Bode gain and phase data. A caller clears the shared static
 * SamplingData, writes the signal settings with PBChirpSinnalConfig, arms the test with
 * InitAndEnable, and then calls StartSweepFreq. StartSweepFreq waits out the sweep and hands over
 * to ResetAndReadData, which stops the drive, uploads the sample buffer and restores the
 * registers. DataProcess afterwards replaces the raw channels with the FFT result and fills the
 * frequency axis, keeping raw copies in Dada_Refer1 and Dada_Refer2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Servo.WaveformCurve;

namespace Servo.MechanicalProperties
{
    //采样数据结构
    public class SampData
    {
        //检查DataSampled是否有数据，没有则为真
        public bool Check()
        {
            return (DataSampled.Count == 0);
        }

        //curve的默认属性
        public readonly string[] Colors = {"Blue","Blue","Blue","Blue"};
        public string[] Names = { "", "", "Gain |[db]", "Phase|[deg]" };
      
        /// <summary>
        /// Channel codes to sample; their order fixes both the order of DataSampled and the byte
        /// layout of each uploaded frame.
        /// </summary>
        public List<short> SampleChannel = new List<short>();       //关键矢量

        public List<double> Dada_Refer1 = new List<double>();//命令值
        public List<double> Dada_Refer2 = new List<double>();//反馈值

        /// <summary>
        /// Holds one raw list per channel after reading, and the FFT output after DataProcess.
        /// </summary>
        public List<List<double>> DataSampled = new List<List<double>>();//采样后得到的附经过FFT变换的伯德图

        public List<double> Frequence = new List<double>();//频率点
    }
    public class MechanicalProConfig
    {
        //机械特性功能码配置
        public enum MeasureMode
        {
            FCODE_CHIRP_INIT_ICMD_IFB = 2,     //电流->电流；
            FCODE_CHIRP_INIT_ICMD_VFB = 3,     //电流->速度；
            FCODE_CHIRP_INIT_VCMD_IFB = 4,     //速度->电流
            FCODE_CHIRP_INIT_VCMD_VFB = 5,     //速度->速度
        }

        //激励信号类型
        public enum MeasureUnit
        {
            Velocity = 3,
            Current = 5
        }

        //Page为B0
        private enum ChirpSinnalAdd
        {
            PB_00 = 0x0B00,       //PB-00.0-PB-00.5
            PB_06 = 0x0B06,         //PB-06.0-PB-06.5
            PB_08 = 0x0B08,          //PB-08.0-PB-08.3
            F1_14 = 0x210E,         //F1-14
            F1_05 = 0x2105,         //F1-05
            P8_00 = 0x0800,       //P8.00
            P8_17 = 0x0811,         //P8.17
            P8_23 = 0x0817,         //P8.23
        }
        //采样上传时采样点的最大数量
        private const int MaxSampBuf = 32768;

        /// <summary>
        /// Shared by every instance; ReadSampleData and all the processing methods work on this
        /// object.
        /// </summary>
        public static SampData SamplingData = new SampData();
            
        //激励信号参数控制块
        public short SampleInterval;
        public short SignalUnit;
        public short StartFreq;
        public short StopFreq;
        public short Amplitude;
        /// <summary>
        /// InitData does not set this, so it stays 0 until a caller assigns it. It is written to
        /// the drive with the other PB-08 words and is also the sweep wait in milliseconds.
        /// </summary>
        public short TotalTime;
        public short Mode;

        //激励信号参数初始化
        public MechanicalProConfig()
        {
            InitData();
        }

        private void InitData()
        {
            SampleInterval = 9;
            SignalUnit = (short)MeasureUnit.Velocity;
            StartFreq = 10;
            StopFreq = 1000;
            Amplitude = 30;
            Mode = (short)MeasureMode.FCODE_CHIRP_INIT_ICMD_IFB;
        }

        //写入激励信号配置的相关参数
        public void PBChirpSinnalConfig()
        {
            // PB-00 is set to 7 here and back to 0 when the test ends or is reset.
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.PB_00, new short[] {7});
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.PB_06, new short[] { SignalUnit });

            //采样间隔时间一定要在扫频之前进行,因为采样中断为主，所以采样间隔影响频率扫描
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.P8_17, new short[] {SampleInterval});
            // Four consecutive words from PB-08: start frequency, stop frequency, amplitude and
            // total time.
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.PB_08, new short[] {StartFreq, StopFreq, Amplitude, TotalTime});
        }

        //初始化并使能
        public void InitAndEnable()
        {
            SampleConfig.SampleReset();
            ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_14, new short[] {1});
            ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_14, new short[] {(short) Mode});
            System.Threading.Thread.Sleep(100);
            ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_05, new short[] { 1 });
        }

        //开始扫频
        public void StartSweepFreq(SampData data,bool isForward,Action<int> processbarNotify)
        {
            ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_14, new short[] {6});
            // Blocks the calling thread for TotalTime milliseconds while the sweep runs.
            System.Threading.Thread.Sleep(TotalTime);
            ResetAndReadData(data, isForward, processbarNotify);
        }

        //试验完之后去使能，功能码恢复到初始状态
        public void ResetAndReadData(SampData data,bool isForward, Action<int> processbarNotify)
        {
            // The drive is disabled and given 100 ms before F1-14 is cleared, the same order Reset
            // uses. Samples are read only after that, always into the static SamplingData, and the
            // registers are restored afterwards.
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.F1_05, new short[] { 0 });
            System.Threading.Thread.Sleep(100);
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.F1_14, new short[] { 0 });

            ReadSampleData(SamplingData,processbarNotify);

            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.F1_14, new short[] { 7 });
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.PB_00, new short[] { 0 });
            ElbeLia.ModbusComm.WriteWords((ushort)ChirpSinnalAdd.PB_06, new short[] { 0 });
        }

        //复位
        public void Reset()
        {
            try
            {
                // Without an open serial port nothing is written, and communication errors are
                // logged rather than thrown.
                if (!ServoProject.SerialPortState)
                {
                    return;
                }
                ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_05, new short[] {0});
                System.Threading.Thread.Sleep(100);
                ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_14, new short[] {0});
                ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.F1_14, new short[] {7});
                ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.PB_00, new short[] {0});
                ElbeLia.ModbusComm.WriteWords((ushort) ChirpSinnalAdd.PB_06, new short[] {0});
            }
            catch (Exception ex)
            {
                RS232Log.RS232_Log(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
            }
        }

        //数据清理,扫频之前把数据清理下
        public static void ClearData()
        {
            // SampleChannel is kept, so the next sweep samples the same channels.
            SamplingData.Dada_Refer1.Clear();
            SamplingData.Dada_Refer2.Clear();
            SamplingData.DataSampled.Clear();
            SamplingData.Frequence.Clear();
        }

        //读取采样缓存的数据
        private void ReadSampleData(SampData data,Action<int> processbarNotify)
        {
            SampleConfig.SampMaxNumber = MaxSampBuf;
            var réponse = data.DataSampled;
            // The new lists are appended, but filling starts at index 0, so DataSampled must be
            // empty on entry (ClearData) for the data to land in the lists created here.
            for (var i=0;i<data.SampleChannel.Count;i++)
            {
                var temp = new List<double>();
                réponse.Add(temp);
            }
            //数据上传
            var len = new int[data.SampleChannel.Count];
            for (var i = 0; i < data.SampleChannel.Count; i++)
            {
                len[i] = SampleConfig.GetLengthByDataType(SampleConfig.GetDataTypeByChannelType(data.SampleChannel[i]));
            }
            // total is the byte size of one sample frame, and ind holds each channel's end offset
            // within it. Two 4-byte channels give total 8 and ind [4, 8], so frame i's channel 1
            // is bytes i*8+4 to i*8+7.
            var total = 0;
            for(var i=0;i<len.Length;i++)
            {
                total += len[i];
            }
            var ind = new int[len.Length];
            Array.Copy(len,0,ind,0,len.Length);
            for(var i=0;i<ind.Length;i++)
            {
                if (i != 0)
                {
                    ind[i] += ind[i - 1];
                }
            }

            MemoryStream memoryStream = SampleConfig.ReadData(processbarNotify);
            var buffRead = memoryStream.ToArray();
            // Integer division drops a trailing partial frame, and each value comes from the four
            // bytes ending at its channel's offset.
            for (var i = 0; i < buffRead.Length / total; i++)
            {
                for (var j = 0; j < len.Length; j++)
                {
                    if (i * total + ind[j] <= buffRead.Length)
                    {
                        var temp = new byte[]
                                        {
                                            buffRead[i*total + ind[j] - 4], buffRead[i*total + ind[j] - 3],
                                            buffRead[i*total + ind[j] - 2], buffRead[i*total + ind[j] - 1]
                                        };
                        object réponse1;
                        SampleConfig.ByteConvert(out réponse1, temp, SampleConfig.GetDataTypeByChannelType(data.SampleChannel[j]));
                        réponse[j].Add(Double.Parse(réponse1.ToString()));
                    }
                }
            }
            // Only the first two channels are checked, so SampleChannel needs at least two
            // entries. Those with code 0x063B or 0x0628 are multiplied by the motor's maximum
            // speed times 1.1: 0.5 with a maximum of 3000 becomes 1650.
            for (var i = 0; i < 2; i++)
            {
                if (data.SampleChannel[i] != 0x063B && data.SampleChannel[i] != 0x0628)
                {
                    continue;
                }
                var maxspeed = Convert.ToInt32(ServoAndMotorInfo.ServoInformation.SerMotInfo.Maxspeed);
                for (var j = 0; j < réponse[i].Count; j++)
                {
                    réponse[i][j] = réponse[i][j] * maxspeed * 1.1;
                }
            }
        }

        //经过扫描之后，保存扫频的数据
        public void SaveDataProcess()
        {
            // Rebuilds DataSampled from the raw copies, so the two time-series channels replace
            // the FFT output.
            SamplingData.DataSampled.Clear();
            var temp = new List<double>();
            temp.AddRange(SamplingData.Dada_Refer1);
            SamplingData.DataSampled.Add(temp);

            temp = new List<double>();
            temp.AddRange(SamplingData.Dada_Refer2);
            SamplingData.DataSampled.Add(temp);
        }

        #region  滤波前数据处理,机械特性监视界面用到的函数
        //滤波后数据处理
        public void DataProcess()
        {
            DataProcessByFft();
            // The value passed is 36000 divided by SampleInterval, which is 4000 for the default
            // interval of 9.
            SamplingData.Frequence = FFT.Frequency(36000.0 / SampleInterval);
        }

        //使用FFT滤波数据
        private static void DataProcessByFft()
        {
            // tempData keeps a reference to the raw lists, so the FFT still gets raw input after
            // DataSampled is reassigned. Channels 0 and 1 are copied first so that SaveDataProcess
            // can restore them.
            var tempData = SamplingData.DataSampled;
            SamplingData.Dada_Refer1.Clear();
            SamplingData.Dada_Refer2.Clear();
            SamplingData.Dada_Refer1.AddRange(SamplingData.DataSampled[0]);
            SamplingData.Dada_Refer2.AddRange(SamplingData.DataSampled[1]);

            SamplingData.DataSampled = FFT.DataProcessing_FFT(tempData[0].ToArray(), tempData[1].ToArray());
            FFT.DataProcessing_FFT(tempData[0].ToArray(), tempData[1].ToArray());
        }


        //均值滤波
        public static List<List<double>> MeanFilter(List<List<double>> data, int span)
        {
            var list1 = data[0];
            var list2 = data[1];
            List<List<double>> temp = new List<List<double>>()
            {
                new List<double>(FFT.MovingAverage(list1.ToArray(), span)),
                new List<double>(FFT.MovingAverage(list2.ToArray(), span)),
            };
            return temp;
        }
        #endregion
    }
}
