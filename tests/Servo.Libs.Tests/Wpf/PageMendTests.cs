using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using ScottPlot.Plottable;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Libs.Tests.Projects;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.ViewModel;
using Servo.ViewModel.ErrConfig;
using Servo.ViewModel.OscillogramConfig;
using ServoView;
using ServoView.ViewModel.OscillogramConfig;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The real-time scope's ring read, the alarm lists after a clear and fast write, against the
    /// drive stand-in.
    /// </summary>
    public sealed partial class JobsTests
    {
        /// <summary>
        /// Real-time scope (ConOscillogramViewModel): two lines on axis 0 (motor speed, current
        /// feedback), Freq 50, SampleTime 100. Start draws on the WPF chart, so the page is set as
        /// Start leaves it (its chart holding just the two lines), CalcFreq writes the rate, and
        /// ReadCacheData, which the read thread runs, runs pass by pass until the lines have gone
        /// past one full pass of the drive's buffer. Every value plotted is the stand-in's sample
        /// of that record.
        /// </summary>
        [Fact]
        public void RealTimeScope_ReadsPastOneFullPassOfTheRing()
        {
            var p = _drive.Online();
            var vm = ConOscillogramViewModel.Instance;
            var regs = RegConfig.Instance.Serials[1].Regs;
            var lines = new List<LineConfigViewModel> { new() { Channels = regs, SelectedIndex = 0 }, new() { Index = 1, Channels = regs, SelectedIndex = 3 } };
            var channel = new ChannelConfigAndData { Axis = 0 };
            foreach (var line in lines)
            {
                p.WriteSingle(0, p.GetParamInfo("P8-0" + line.Index).ModbusAddress, new[] { (ushort)line.CurrentValue });
                channel.ChannelConfig.Add(new ChannelConfigInfo { ChannelConfig = line.CurrentValue, ByteLength = CurveData.GetLengthByDataType(CurveData.GetDataTypeByChannelType(line.CurrentValue)), TotalIndex = line.Index, PartIndex = line.Index });
            }
            var plotted = new List<DataLogger> { new(), new() };
            var chart = RuntimeHelpers.GetUninitializedObject(Field(vm, "_chart").FieldType);
            foreach (var (name, value) in new (string, object)[] { ("_lock", new object()), ("_xUnits", new List<double> { 1, 1 }), ("<Lines>k__BackingField", plotted) })
                Field(chart, name).SetValue(chart, value);
            foreach (var (name, value) in new (string, object)[] { ("_chart", chart), ("_runSlaves", lines), ("_slaves", new List<byte> { 0 }), ("_channelConfig", new List<ChannelConfigAndData> { channel }), ("_max", 2), ("_totalNum", new Dictionary<int, int> { [0] = 0, [1] = 0 }) })
                Field(vm, name).SetValue(vm, value);
            vm.Freq = 50;
            vm.SampleTime = 100;
            vm.CalcFreq(lines);
            p.SampleReset();
            var guard = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                Field(vm, "_isStart").SetValue(vm, true);
                while (plotted[0].Count <= 60 && guard.Elapsed.TotalSeconds < 60)
                {
                    JobsTests.Call(vm, "ReadCacheData");
                    Thread.Sleep(1);
                }
            }
            finally
            {
                Field(vm, "_isStart").SetValue(vm, false);
                Field(vm, "_chart").SetValue(vm, null);
                p.WriteParams(new List<ServoParaVal> { new("P8-00", new short[] { 0 }), new("P8-01", new short[] { 0 }) }, true);
            }
            // The stand-in's record r of 50: channel c holds 100 (c + 1) sin(2 pi (c + 1) r / 50).
            Assert.True(plotted[0].Count > 50);
            for (int k = 0; k < plotted[0].Count; k++)
            {
                double a = 2 * Math.PI * (k % 50) / 50;
                Assert.Equal((float)(100 * Math.Sin(a)), plotted[0].Data[k].Y, 3);
                Assert.Equal((int)(200 * Math.Sin(2 * a)), plotted[1].Data[k].Y);
            }
        }

        static FieldInfo Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Alarm page (ErrAlarmViewModel): the drive holds current alarm E-002 and past alarms
        /// E-002, E-007; the page lists them, then Clear clears the drive and reads again: the
        /// current list is empty, the past list is what the drive holds.
        /// </summary>
        [Fact]
        public void AlarmView_AfterClearListsWhatTheDriveHolds()
        {
            var p = _drive.Online();
            p.WriteSingle(0x1100, (short)2);
            p.WriteSingle(0x1110, new short[] { 2, 7 });
            var vm = new ErrAlarmViewModel();
            try
            {
                vm.InitData();
                Assert.Equal(new[] { "E-002" }, vm.CurrentAlarm.Select(x => x.ErrorCode));
                vm.ClearAlarm.Execute(null);
                Assert.Empty(vm.CurrentAlarm);
                Assert.Equal(new[] { "E-002", "E-007" }, vm.HistoryAlarm.Select(x => x.ErrorCode));
            }
            finally
            {
                vm.DisposeData();
                p.WriteSingle(0x1100, (short)0);
                p.WriteSingle(0x1110, new short[] { 0, 0 });
            }
        }

        /// <summary>
        /// Factory reset (ParamViewModel.ServoRestore) with the drive's link down: the restore
        /// writes fail, and the restore says so, for Recover to show a failure, not a success.
        /// </summary>
        [Fact]
        public void FactoryReset_LinkDownReportsFailure()
        {
            Online();
            ProjectManager.Instance.DisConnectCurrent();
            Assert.Equal(false, Call(ServoView.ViewModel.Controls.ParamViewModel.Instance, "ServoRestore"));
        }

        /// <summary>
        /// Fast write: a SLEEP line whose count is no number or out of range, and a WRITE line
        /// whose value or hex address is mistyped, are not carried out, and the lines after them are.
        /// </summary>
        [Fact]
        public void FastWrite_SkipsLinesWithMistypedNumbers()
        {
            var p = _drive.Online();
            var p101 = p.ReadVals(0x0101, 1);
            new FastWriteViewModel { InputText = "SLEEP 1O\r\nSLEEP -1\r\nSLEEP 40000\r\nWRITE 0x0101 1O\r\nWRITE 0x0101 0xG\r\nWRITE 0xO101 7\r\nWRITE 0x0101 -0x5\r\nWRITE 0x0101 0x12" }.WriteDataCommand.Execute(null);
            Assert.Equal(new short[] { 0x12 }, p.ReadVals(0x0101, 1));
            p.WriteSingle(0x0101, p101);
        }

        /// <summary>
        /// Fast write (FastWriteViewModel): a two-word parameter gets both words as ServoParaVal
        /// encodes them, a hex address its word; a line naming no parameter the parser knows, or neither WRITE nor SLEEP,
        /// is not sent.
        /// </summary>
        [Fact]
        public void FastWrite_WritesBothWordsAndSkipsUnknownNames()
        {
            var p = _drive.Online();
            var mode = p.ReadVals(0x0000, 1);
            var p101 = p.ReadVals(0x0101, 1);
            try
            {
                new FastWriteViewModel { InputText = "WRTIE P0-00 9\r\nWRITE P4-10～P4-11 70000\r\nSLEEP 1\r\nWRITE 0x0101 0x12\r\nWRITE Q1-00 9" }.WriteDataCommand.Execute(null);
                Assert.Equal(new ServoParaVal("P4-10～P4-11", 70000).ShortsValue, p.ReadVals(0x040A, 2));
                Assert.Equal(new short[] { 0x12 }, p.ReadVals(0x0101, 1));
                Assert.Equal(mode, p.ReadVals(0x0000, 1));
            }
            finally
            {
                p.WriteSingle(0x0101, p101);
                p.WriteSingle(new ServoParaVal("P4-10～P4-11", 10000), true);
                p.WriteSingle(0x0000, mode);
            }
        }
    }
}
