/*
 * Holds the settings and captured curves for a swept-sine mechanical resonance measurement, and
 * drives the device through it with register writes on the current project. A run goes
 * PbChirpSinnalConfig to write the sweep parameters, then InitAndEnable to reset sampling and
 * start, then StartSweepFreq to wait for completion. ResetAndReadData then stops the sweep,
 * decodes the sampled bytes through SampleConfig and restores the registers. Captured channels
 * land in SamplingData. DataProcess turns the first two channels into FFT output and keeps the raw
 * data in Dada_Refer1/2, and SaveDataProcess puts that raw data back. ClearData moves the current
 * curve into LastSamplingData before clearing, and LockSamplingData is a third slot chosen through
 * CurveDataHandle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using Servo.Project.Enums;

namespace ServoView.ViewModel.HarmoniousConfig
{
    /// <summary>
    /// 机械谐振扫描式正弦配置
    /// </summary>
    public class MechanicalProConfig
    {
        /// <summary>
        /// 采样列表
        /// </summary>
        public SampData SamplingData = new SampData();

        /// <summary>
        /// 上一帧数据
        /// </summary>
        public SampData LastSamplingData = new SampData();

        /// <summary>
        /// 锁定的数据
        /// </summary>
        public SampData LockSamplingData = new SampData();

        /// <summary>
        /// 采样间隔系数
        /// </summary>
        public short SampleInterval;
        /// <summary>
        /// 信号单位
        /// </summary>
        public short SignalUnit;
        /// <summary>
        /// 起始频率
        /// </summary>
        public short StartFreq;
        /// <summary>
        /// 截止频率
        /// </summary>
        public short StopFreq;
        /// <summary>
        /// 信号幅值
        /// </summary>
        public short Amplitude;
        /// <summary>
        ///  采样总时长(ms)
        /// </summary>
        public short TotalTime;
        /// <summary>
        /// 测量模式
        /// </summary>
        public short Mode;
        /// <summary>
        /// 数据点总数
        /// </summary>
        internal const int MaxSampBuf = 32768;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MechanicalProConfig()
        {
            // Fills in the default sweep settings. TotalTime is not set here, so it stays 0 until
            // a caller assigns it. Both StartSweepFreq's wait and the block written by
            // PbChirpSinnalConfig use it.
            InitData();
        }
        /// <summary>
        /// 重设初始化配置
        /// </summary>
        public void ReInit()
        {
            // New objects are created rather than cleared, so a caller still holding the old
            // SampData instances keeps their contents.
            SamplingData = new SampData();
            LastSamplingData = new SampData();
            LockSamplingData = new SampData();
            InitData();
        }
        private void InitData()
        {
            // Mode 5 matches MeasureMode.FCODE_CHIRP_INIT_VCMD_VFB and SignalUnit 3 matches
            // MeasureUnit.Velocity. PbChirpSinnalConfig writes the 10 to 1000 frequency range and
            // amplitude 30 unchanged.
            SampleInterval = 9;
            SignalUnit = 3;
            StartFreq = 10;
            StopFreq = 1000;
            Amplitude = 30;
            Mode = 5;

        }
        /// <summary>
        /// 写入机械谐振配置
        /// </summary>
        public void PbChirpSinnalConfig()
        {
            // Writes 7 to 0xB00 first; ResetAndReadData and Reset later write 0 back to 0xB00 and
            // 0xB06. The short fields are cast to ushort, so a negative value such as -1 is sent
            // as 65535.
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB00, (short)7);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB06, (ushort)SignalUnit);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x811, (ushort)SampleInterval);
            // One block write starting at 0xB08 carries four consecutive words in this order:
            // start frequency, stop frequency, amplitude, total time.
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB08, new ushort[] { (ushort)StartFreq, (ushort)StopFreq, (ushort)Amplitude, (ushort)TotalTime });
        }

        /// <summary>
        /// 初始化并启动扫频
        /// </summary>
        public void InitAndEnable()
        {
            // Sampling is reset first. Then 0x210E gets 1 followed by Mode, and the 100 ms pause
            // separates that setup from the write of 1 to 0x2105, the register that
            // ResetAndReadData and Reset clear to 0 to stop.
            SampleConfig.SampleReset();
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x210E, (short)1);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x210E, (ushort)Mode);
            System.Threading.Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x2105, (short)1);
            ProjectManager.Instance.CheckStates();
        }

        /// <summary>
        /// 扫频采样
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="data"></param>
        /// <param name="isForward"></param>
        /// <param name="processbarNotify"></param>
        public void StartSweepFreq(byte slaveAdd, SampData data, bool isForward, Action<int> processbarNotify)
        {
            // Polls the current axis's sampling status with no pause between reads, until it
            // reports DONE or twice TotalTime milliseconds have passed. For example, TotalTime
            // 2000 allows up to 4000 ms. The read follows in both cases, so a timeout still stops
            // the sweep and reads whatever the device holds.
            var flag = false;
            var time = DateTime.Now;
            while (!flag && (DateTime.Now - time).TotalMilliseconds < TotalTime * 2)
            {
                flag = ProjectManager.Instance.CurrentProject.GetStat(Convert.ToByte(ProjectManager.Instance.CurrentProject.CurrentAxis)) ==
                    SampleStat.DONE;
            }

            ResetAndReadData(slaveAdd, data, isForward, processbarNotify);
        }

        /// <summary>
        /// 扫频停止并采样
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="data"></param>
        /// <param name="isForward"></param>
        /// <param name="processbarNotify"></param>
        public void ResetAndReadData(byte slaveAdd, SampData data, bool isForward, Action<int> processbarNotify)
        {
            // Stop sequence before the read: 0 to 0x2105, CheckStates, a 100 ms pause, then 0 to
            // 0x210E.
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x2105, (short)0);
            ProjectManager.Instance.CheckStates();
            System.Threading.Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x210E, (short)0);//关闭回读数据

            // Wraps the read so that a failure is only logged and the register restore below still
            // runs. One such failure is a null stream from SampleConfig.ReadData, which makes
            // ToArray throw.
            try
            {
                ReadSampleData(slaveAdd, SamplingData, processbarNotify);
            }
            catch(Exception ex)
            {
                LogHelper.Error(ex);
            }
            

            // Restores the registers: 7 to 0x210E, and 0 to 0xB00 and 0xB06, which
            // PbChirpSinnalConfig set for the sweep.
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x210E, (short)7);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB00, (short)0);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB06, (short)0);

        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Runs the same stop and restore writes as ResetAndReadData, without reading data. It
            // does so only when a project exists and is running, and logs any exception from the
            // writes rather than throwing it.
            try
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x2105, (short)0);
                    ProjectManager.Instance.CheckStates();
                    System.Threading.Thread.Sleep(100);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x210E, (short)0);//关闭回读数据
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x210E, (short)7);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB00, (short)0);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0xB06, (short)0);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
        /// <summary>
        /// 清除之前的数据
        /// </summary>
        public void ClearData()
        {
            // When a curve exists, its first two channels and frequency axis are copied into new
            // lists in LastSamplingData, so clearing SamplingData below leaves the previous curve
            // intact. Once any channel is present, at least two are expected.
            if (SamplingData.DataSampled.Count > 0)
            {
                LastSamplingData.DataSampled.Clear();
                LastSamplingData.Frequence.Clear();
                List<double> sampled = new List<double>();
                sampled.AddRange(SamplingData.DataSampled[0]);
                LastSamplingData.DataSampled.Add(sampled);
                sampled = new List<double>();
                sampled.AddRange(SamplingData.DataSampled[1]);
                LastSamplingData.DataSampled.Add(sampled);
                LastSamplingData.Frequence.AddRange(SamplingData.Frequence);
            }
            // The reference copies made by DataProcessByFft are cleared too, so SaveDataProcess
            // called afterwards rebuilds two empty channels.
            SamplingData.Dada_Refer1.Clear();
            SamplingData.Dada_Refer2.Clear();
            SamplingData.DataSampled.Clear();
            SamplingData.Frequence.Clear();
        }

        /// <summary>
        /// Decodes the captured byte stream into one value list per entry of data.SampleChannel, in
        /// channel order, appended to data.DataSampled.
        /// </summary>
        private void ReadSampleData(byte slaveAdd, SampData data, Action<int> processbarNotify)
        {
            //开通回路读取数据
            SampleConfig.SampMaxNumber = SampleConfig.GetByteNum();
            //根据采样通道收集通道数据
            List<List<double>> sampled = data.DataSampled;
            // Lists are appended to whatever DataSampled already holds, so channel j lands at
            // index j only when it starts empty, as after ClearData.
            for (int i = 0; i < data.SampleChannel.Count; i++)
            {
                List<double> sampleData = new List<double>();
                sampled.Add(sampleData);
            }
            //根据通道采样数据类型获取对应数据类型的长度
            int[] lengths = new int[data.SampleChannel.Count];
            for (int i = 0; i < data.SampleChannel.Count; i++)
            {
                // Each channel's byte width comes from the top four bits of its channel code. For
                // example, 1595 has top bits 0, which gives FLOAT and 4 bytes.
                lengths[i] = (int)SampleConfig.GetLengthByDataType(SampleConfig.GetDataTypeByChannelType(data.SampleChannel[i]));
            }
            //获取长度总数
            int allLength = 0;
            foreach (int len in lengths)
            {
                allLength += len;
            }
            // calLength becomes a running sum giving the end offset of each channel inside one
            // frame. Widths {4,4} give {4,8}, with a frame size allLength of 8.
            int[] calLength = new int[lengths.Length];
            Array.Copy(lengths, 0, calLength, 0, lengths.Length);
            for (int i = 0; i < calLength.Length; i++)
            {
                if (i != 0)
                    calLength[i] += calLength[i - 1];
            }
            //读取数据
            byte[] datas = SampleConfig.ReadData(processbarNotify).ToArray();
            // Each frame is allLength bytes, and the integer division drops a trailing partial
            // frame. Channel j of frame i is decoded from the 4 bytes ending at
            // i*allLength+calLength[j]; with {4,8} and i=2, channel 1 uses bytes 20 to 23.
            for (int i = 0; i < datas.Length / allLength; i++)
            {
                for (int j = 0; j < lengths.Length; j++)
                {
                    if (i * allLength + calLength[j] <= datas.Length)
                    {
                        byte[] buff = new byte[]
                        {
                        datas[i*allLength+ calLength[j] - 4],
                        datas[i*allLength+calLength[j]-3],
                        datas[i*allLength+calLength[j]-2],
                        datas[i*allLength+calLength[j]-1]
                        };
                        SampleConfig.ByteConvert(out object res, buff, SampleConfig.GetDataTypeByChannelType(data.SampleChannel[j]));
                        sampled[j].Add(double.Parse(res.ToString()));
                    }
                }
            }

            {
                // Only the first two channels are checked. If either has code 1595 or 1576, each
                // of its values is multiplied by the axis's current maximum speed and by 1.1; for
                // example, 0.5 with max speed 3000 becomes 1650.
                for (int j = 0; j < 2; j++)
                {
                    if (data.SampleChannel[j] == 1595 ||
                        data.SampleChannel[j] == 1576)
                    {
                        int maxSpeed = ProjectManager.Instance.CurrentProject.ReadCurrentMaxSpeed((Servo.BaseTool.Enum.ServoAxis)slaveAdd);
                        for (int i = 0; i < sampled[j].Count; i++)
                        {
                            sampled[j][i] = sampled[j][i] * maxSpeed * 1.1;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Selects which of the three SampData slots SaveDataProcess and DataProcess act on.
        /// </summary>
        public enum CurveDataHandle
        {
            /// <summary>
            /// 当前曲线
            /// </summary>
            NowCurve,
            /// <summary>
            /// 上一帧的曲线
            /// </summary>
            LastCurve,
            /// <summary>
            /// 锁频的曲线
            /// </summary>
            LockCurve
        }

        /// <summary>
        /// 保存数据处理
        /// </summary>
        public void SaveDataProcess(CurveDataHandle dataHandle = CurveDataHandle.NowCurve)
        {
            // A value outside the three members leaves all data untouched.
            switch (dataHandle)
            {
                case CurveDataHandle.NowCurve:
                    SaveDataProcessInternal(ref SamplingData);
                    break;
                case CurveDataHandle.LastCurve:
                    SaveDataProcessInternal(ref LastSamplingData);
                    break;
                case CurveDataHandle.LockCurve:
                    SaveDataProcessInternal(ref LockSamplingData);
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Rebuilds DataSampled from the raw copies DataProcessByFft kept in Dada_Refer1 and
        /// Dada_Refer2, replacing the FFT output with the sampled channels. If those copies are
        /// empty, the result is two empty lists.
        /// </summary>
        private void SaveDataProcessInternal(ref SampData data)
        {
            data.DataSampled.Clear();
            List<double> sampled = new List<double>();
            sampled.AddRange(data.Dada_Refer1);
            data.DataSampled.Add(sampled);
            sampled = new List<double>();
            sampled.AddRange(data.Dada_Refer2);
            data.DataSampled.Add(sampled);
        }

        /// <summary>
        /// 采样数据处理
        /// </summary>
        public void DataProcess(bool isCaleFrequence, CurveDataHandle dataHandle = CurveDataHandle.NowCurve)
        {
            // Each call copies whatever DataSampled holds into the reference lists before
            // transforming. A second call without SaveDataProcess in between therefore treats FFT
            // output as raw data.
            switch (dataHandle)
            {
                case CurveDataHandle.NowCurve:
                    DataProcessByFft(ref SamplingData);
                    break;
                case CurveDataHandle.LastCurve:
                    DataProcessByFft(ref LastSamplingData);
                    break;
                case CurveDataHandle.LockCurve:
                    DataProcessByFft(ref LockSamplingData);
                    break;
            }

            // Builds the frequency axis from the device's NaturalFrequency divided by
            // SampleInterval as a double, and stores it in SamplingData whichever dataHandle was
            // given. For example, 10000 / 9 gives about 1111.1.
            if (isCaleFrequence)
            {
                DeviceInfo inf = ProjectManager.Instance.CurrentProject.DeviceInfo;
                SamplingData.Frequence = Frequency((double)inf.NaturalFrequency / SampleInterval);
            }
        }
        /// <summary>
        /// FFT提取数据
        /// </summary>
        /// <param name="data"></param>
        private void DataProcessByFft(ref SampData data)
        {
            // Copies raw channels 0 and 1 into Dada_Refer1 and Dada_Refer2 before the FFT result
            // replaces DataSampled, so SaveDataProcess can restore them. Fewer than two channels
            // throws here.
            List<List<double>> sampled = data.DataSampled;
            data.Dada_Refer1.Clear();
            data.Dada_Refer2.Clear();
            data.Dada_Refer1.AddRange(data.DataSampled[0]);
            data.Dada_Refer2.AddRange(data.DataSampled[1]);
            data.DataSampled = FFT.DataProcessing_FFT(sampled[0].ToArray(), sampled[1].ToArray());
        }
        /// <summary>
        /// 平滑算法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        public List<List<double>> MeanFilter(List<List<double>> data, int span)
        {
            // Smooths only the first two lists with FFT.MovingAverage over span points and returns
            // new lists; the inputs are passed as array copies and stay unchanged.
            var list = new List<List<double>>();
            list.Add(new List<double>(FFT.MovingAverage(data[0].ToArray(), span)));
            list.Add(new List<double>(FFT.MovingAverage(data[1].ToArray(), span)));
            return list;
        }
        /// <summary>
        /// 利用采样频率
        /// </summary>
        /// <param name="freq">采样频率,由SampleInterval计算得出</param>
        /// <returns></returns>
        public List<double> Frequency(double freq)
        {
            // Produces one value per bin, i*freq/(2N) rounded to 3 decimals, where N is 4096 when
            // IsDS5C2OfTheSameKind is set and 2048 otherwise. The axis runs from 0 to just below
            // freq/2. For example, freq 1000 with N 2048 gives steps of about 0.244 and a last
            // value of 499.756.
            DeviceInfo inf = ProjectManager.Instance.CurrentProject.DeviceInfo;
            var lstFrequence = new List<double>();
            int MaxPileOfRecorde = inf.IsDS5C2OfTheSameKind ? 4096 : 2048;
            for (int i = 0; i < MaxPileOfRecorde; i++)
            {
                double speed = (i * freq) / (MaxPileOfRecorde * 2);
                lstFrequence.Add(Math.Round(speed , 3));
            }
            return lstFrequence;
        }

        /// <summary>
        /// Candidate values for the Mode field, which InitAndEnable writes to 0x210E.
        /// </summary>
        public enum MeasureMode : int
        {
            FCODE_CHIRP_INIT_ICMD_IFB = 2, //2 电流命令-电流反馈
            FCODE_CHIRP_INIT_ICMD_VFB = 3, //3 电流命令-速度反馈
            FCODE_CHIRP_INIT_VCMD_IFB = 4, //4 速度命令-电流反馈
            FCODE_CHIRP_INIT_VCMD_VFB = 5, //5 速度命令-速度反馈
        }

        /// <summary>
        /// Candidate values for SignalUnit, which PbChirpSinnalConfig writes to 0xB06.
        /// </summary>
        public enum MeasureUnit : short
        {
            Velocity = 3,	/** 信号单位定制-速度(控制调试模块) */
            Current = 5,	/** 信号单位定制-电流(控制调试模块) */
        }
    }
}
