using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Libs.Tests.Projects;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The real-time scope's ring read, the alarm lists after a clear and fast write, against the
    /// drive stand-in.
    /// </summary>
    [Collection("ProjectManager")]
    public sealed class PageMendTests : IDisposable
    {
        readonly ProjectDrive _drive;

        public PageMendTests(ProjectDrive drive)
        {
            _drive = drive;
            _drive.Reset();
        }

        public void Dispose()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true) ProjectManager.Instance.DisConnectCurrent();
            while (ProjectManager.Instance.CurrentProject != null) ProjectManager.Instance.CloseProject();
        }

        /// <summary>
        /// Real-time scope (ConOscillogramViewModel, whose chart is WPF): two lines on axis 0
        /// (motor speed, current feedback), Freq 50, SampleTime 100; Start writes the channels and
        /// the rate as CalcFreq does and resets the sampling, then ReadCacheData's passes run until
        /// the reads have gone past one full pass of the drive's buffer. Every value read is the
        /// stand-in's sample of that record.
        /// </summary>
        [Fact]
        public void RealTimeScope_ReadsPastOneFullPassOfTheRing()
        {
            var p = _drive.Online();
            int freq = 50, sampleTime = 100, max = 2;
            var regs = RegConfig.Instance.Serials[1].Regs;
            var lines = new[] { Convert.ToInt16(regs[0].Value, 16), Convert.ToInt16(regs[3].Value, 16) };
            var channel = new ChannelConfigAndData { Axis = 0 };
            for (int i = 0; i < lines.Length; i++)
            {
                p.WriteSingle(0, p.GetParamInfo("P8-0" + i).ModbusAddress, new[] { (ushort)lines[i] });
                channel.ChannelConfig.Add(new ChannelConfigInfo { ChannelConfig = lines[i], ByteLength = CurveData.GetLengthByDataType(CurveData.GetDataTypeByChannelType(lines[i])), TotalIndex = i, PartIndex = i });
            }
            p.WriteParams(new List<ServoParaVal> { new("P8-16", new short[] { 1 }), new("P8-17", new short[] { (short)(p.DeviceInfo.NaturalFrequency / (freq / max)) }), new("P8-18", new short[] { (short)(sampleTime / max) }) }, true);
            p.SampleReset();
            var curves = new[] { new List<double>(), new List<double>() };
            var guard = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                while (curves[0].Count <= sampleTime / max + 10 && guard.Elapsed.TotalSeconds < 60)
                {
                    // One pass of ReadCacheData
                    var haveReadLength = channel.GetOffset(sampleTime, max);
                    var length = sampleTime / max * channel.SumLength / 2;
                    var readLength = (ushort)Math.Min(haveReadLength * channel.SumLength / 2, length);
                    var endAddress = (ushort)(16384 + length);
                    short[] time = new short[readLength];
                    if ((ushort)(channel.Address + readLength) < endAddress)
                    {
                        time = p.ReadVals(0, channel.Address, readLength);
                        channel.Address = (ushort)(channel.Address + readLength);
                    }
                    else
                    {
                        short[] tailData = p.ReadVals(0, channel.Address, (ushort)(endAddress - channel.Address));
                        channel.Address = 16384;
                        short[] headData = p.ReadVals(0, channel.Address, (ushort)(time.Length - tailData.Length));
                        channel.Address = (ushort)(channel.Address + headData.Length);
                        if (time.Length >= tailData.Length) Array.Copy(tailData, 0, time, 0, tailData.Length);
                        if (time.Length >= headData.Length + tailData.Length) Array.Copy(headData, 0, time, tailData.Length, headData.Length);
                    }
                    channel.RawData = time.ShortArrayToByteArray();
                    channel.CalcCurveData();
                    for (int j = 0; j < 2; j++) curves[j].AddRange(channel.GetCurveDataList(j));
                    Thread.Sleep(1);
                }
            }
            finally
            {
                p.WriteParams(new List<ServoParaVal> { new("P8-00", new short[] { 0 }), new("P8-01", new short[] { 0 }) }, true);
            }
            // The stand-in's record r of P: channel c holds 100 (c + 1) sin(2 pi (c + 1) r / P).
            int points = sampleTime / max;
            Assert.True(curves[0].Count > points);
            for (int k = 0; k < curves[0].Count; k++)
            {
                double a = 2 * Math.PI * (k % points) / points;
                Assert.Equal((float)(100 * Math.Sin(a)), curves[0][k], 3);
                Assert.Equal((int)(200 * Math.Sin(2 * a)), curves[1][k]);
            }
        }

        /// <summary>
        /// Alarm view (ErrAlarmViewModel, whose brushes and timer are WPF): the drive holds current
        /// alarm E-002 and past alarms E-002, E-007; the lists are read as InitParams / LoadParams
        /// do, then Clear writes the clear word and reads again: the current list is empty, the
        /// past list is what the drive holds.
        /// </summary>
        [Fact]
        public void AlarmView_AfterClearListsWhatTheDriveHolds()
        {
            var p = _drive.Online();
            p.WriteSingle(0x1100, (short)2);
            p.WriteSingle(0x1110, new short[] { 2, 7 });
            var currentAlarm = new ObservableCollection<AlarmInfos>();
            var historyAlarm = new ObservableCollection<AlarmInfos>();
            void InitParams()
            {
                var paras = p.ReadParams(Enumerable.Range(0, 48).Select(i => new ServoParaVal("U1-" + i.ToString("00"))).ToList());
                void LoadParams(int start, int end, ObservableCollection<AlarmInfos> infos, string startChar)
                {
                    int n = 0;
                    for (int i = start; i <= end; i++)
                    {
                        var param = paras.FirstOrDefault(x => x.SerialNumber.Equals("U1-" + i.ToString("00")));
                        if (param == null) continue;
                        if (param.Value == 0) continue;
                        var val = p.LoadParamBySerialNumber(param.SerialNumber);
                        val.SetShowValue(param.ShortsValue, false);
                        string errCode = startChar + "-" + param.Value.ToString("000");
                        string describe = LanguageManager.Instance.GetResoucesString(val.Description.Replace("\n", "\r\n"));
                        var servoAlarm = AllServoAlarm.Instance.AlarmLists.FirstOrDefault(x => x.ErrorCode == errCode);
                        if (infos.Count <= n) infos.Add(new AlarmInfos { ErrorCode = errCode, Describe = describe, TipInfo = servoAlarm?.ErrorDescription });
                        else
                        {
                            infos[n].ErrorCode = errCode;
                            infos[n].Describe = describe;
                            infos[n].TipInfo = servoAlarm?.ErrorDescription;
                        }
                        n++;
                    }
                    while (infos.Count > n) infos.RemoveAt(n);
                }
                LoadParams(0, 0, currentAlarm, "E");
                LoadParams(16, 31, historyAlarm, "E");
            }
            try
            {
                InitParams();
                Assert.Equal(new[] { "E-002" }, currentAlarm.Select(x => x.ErrorCode));
                // Clear
                p.WriteSingle((ushort)0x2000, (short)1);
                InitParams();
                Assert.Empty(currentAlarm);
                Assert.Equal(new[] { "E-002", "E-007" }, historyAlarm.Select(x => x.ErrorCode));
            }
            finally
            {
                p.WriteSingle(0x1100, (short)0);
                p.WriteSingle(0x1110, new short[] { 0, 0 });
            }
        }

        /// <summary>
        /// Fast write (FastWriteViewModel): a two-word parameter gets both words as ServoParaVal
        /// encodes them; a line naming no parameter the parser knows is not sent.
        /// </summary>
        [Fact]
        public void FastWrite_WritesBothWordsAndSkipsUnknownNames()
        {
            var p = _drive.Online();
            var mode = p.ReadVals(0x0000, 1);
            try
            {
                new FastWriteViewModel { InputText = "WRITE P4-10～P4-11 70000\r\nWRITE Q1-00 9" }.WriteDataCommand.Execute(null);
                Assert.Equal(new ServoParaVal("P4-10～P4-11", 70000).ShortsValue, p.ReadVals(0x040A, 2));
                Assert.Equal(mode, p.ReadVals(0x0000, 1));
            }
            finally
            {
                p.WriteSingle(new ServoParaVal("P4-10～P4-11", 10000), true);
                p.WriteSingle(0x0000, mode);
            }
        }
    }
}
