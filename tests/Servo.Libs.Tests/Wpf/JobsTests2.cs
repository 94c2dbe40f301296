using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project.Config;
using Servo.Project.Utility;
using ServoView;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The jobs whose view models hold WPF-typed fields: the 006 calls each command makes, in the
    /// view model's order, against the drive stand-in.
    /// </summary>
    public sealed partial class JobsTests
    {
        /// <summary>
        /// Drive information page (DriveInfo over MainConnectViewModel): hardware version, run time,
        /// power frequency and the motor row come from the drive's identity block.
        /// </summary>
        [Fact]
        public void DriveInfoPage_ShowsVersionsRunTimeAndMotor()
        {
            var info = Online().DeviceInfo;
            Assert.Equal("0102", info.Hardversion);
            Assert.Equal("120:30:5", info.Runtime);
            Assert.Equal("50", info.Powfrequency);
            var motor = Assert.Single(info.MotorBaiscInfos.Values);
            Assert.Equal("3000", motor.Ratedspeed);
            Assert.Equal(2.8m, motor.Ratedcurrent);
        }

        /// <summary>
        /// Speed jog (Dotting, IsStarted / CW button): enters jog mode and enables, turns while the
        /// button is down, stops on release, and leaves jog mode disabled.
        /// </summary>
        [Fact]
        public void SpeedJog_EnablesTurnsStopsAndExits()
        {
            var p = Online();
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            ProjectManager.Instance.CheckStates();
            // IsStarted = true (EnableJog, F1-00 jog selected)
            Assert.False(ProjectManager.Instance.States?.Current?.IsRun == true);
            p.WriteSingle(0x2100, 1);
            p.WriteSingle(8453, (short)1);
            ProjectManager.Instance.States.Current.EnableState = true;
            ProjectManager.Instance.CheckStates();
            Assert.True(ProjectManager.Instance.States.Current.IsRun);
            // ClockWise_MouseDown, then release
            p.WriteSingle(0x2100, new short[] { 0x0002 });
            Assert.Equal(2, p.ReadVals(0x2100, 1)[0]);
            p.WriteSingle(0x2100, new short[] { 4 });
            Assert.Equal(4, p.ReadVals(0x2100, 1)[0]);
            // IsStarted = false (ExitJog)
            ProjectManager.Instance.States.Current.EnableState = false;
            p.WriteSingle(8453, (short)0);
            p.WriteSingle(0x2100, 0);
            ProjectManager.Instance.CheckStates();
            Assert.False(ProjectManager.Instance.States.Current.IsRun);
            Assert.Equal(new short[] { 0 }, p.ReadVals(0x2100, 1));
        }

        /// <summary>
        /// Position jog (Dotting, single move): the distance goes to both targets with their signs
        /// (forward then back), StartEnable enables, and Forward sends the move command.
        /// </summary>
        [Fact]
        public void PositionJog_WritesDistancesEnablesAndMoves()
        {
            var p = Online();
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            // LocationDistance_ValueChanged, mode 0, PosMove 24000
            p.WriteSingle(new ServoParaVal("P4-10～P4-11", 24000), true);
            p.WriteSingle(new ServoParaVal("P4-17～P4-18", -24000), true);
            Assert.Equal("24000", p.Read(new ServoParaVal("P4-10～P4-11")).ShowValue);
            Assert.Equal("-24000", p.Read(new ServoParaVal("P4-17～P4-18")).ShowValue);
            // StartEnable = true, IsForward = true, then Stop
            p.WriteSingle(1315, 0);
            p.WriteSingle(8453, 1);
            ProjectManager.Instance.CheckStates();
            Assert.True(ProjectManager.Instance.States.Current.IsRun);
            try
            {
                WordsHelper.IsCheckCrc = false;
                p.WriteSingle(8713, 1);
            }
            finally
            {
                WordsHelper.IsCheckCrc = true;
            }
            Assert.Equal(1, p.ReadVals(8713, 1)[0]);
            p.WriteSingle(8453, (short)0);
            ProjectManager.Instance.CheckStates();
            Assert.False(ProjectManager.Instance.States.Current.IsRun);
        }

        /// <summary>
        /// Monitor panel: the items of ServoMonitor.xml the library holds are read from the drive.
        /// </summary>
        [Fact]
        public void MonitorPanel_ReadsTheMonitorItemsFromTheDrive()
        {
            var p = Online();
            // ParamsLoaded: ReadMonitorXml + SortMonitorParams
            var monitor = new AllMonitorType();
            monitor.ReadMonitorXml();
            var isNormal = p.DeviceInfo.IsNormalDs5();
            monitor.AllTypes[1].AllSNs.RemoveRange(isNormal ? 4 : 6, isNormal ? 2 : 1);
            var items = new List<RealParaItem>();
            monitor.AllTypes.SelectMany(x => x.AllSNs).ToList().ForEach(m =>
            {
                var r = p.SearchFirstParam(m);
                if (r != null && items.FirstOrDefault(x => x.SerialNumber == r.SerialNumber) == null) items.Add(r.Clone());
            });
            items = items.OrderBy(x => x.SerialNumber).ToList();
            Assert.Contains(items, x => x.SerialNumber == "U0-00");
            // Timer: ReadMonitorInfo
            p.WriteSingle(0x1000, (short)1500);
            p.ReadParams(ref items, true);
            Assert.Equal("1500", items.First(x => x.SerialNumber == "U0-00").ShowValue);
            p.WriteSingle(0x1000, (short)0);
        }

        /// <summary>
        /// Free monitor: a checked parameter is polled from the drive and shown as text.
        /// </summary>
        [Fact]
        public void FreeMonitor_PollsTheCheckedParameter()
        {
            var p = Online();
            Assert.Contains(p.Params.AllGroupParas, x => x.GroupType == "Overview");
            // CheckChanged(U0-07, true), then Timer_Tick
            var monitors = new List<ServoParaVal> { new("U0-07") };
            Assert.NotNull(p.GetParamInfo("U0-07").Name);
            p.WriteSingle(0x1007, (short)123);
            var val = Assert.Single(p.ReadParams(monitors));
            Assert.Equal("U0-07", val.SerialNumber);
            Assert.Equal(p.Read(new ServoParaVal("U0-07")).ShowValue, ParamReader.ReadStringVal(val));
            Assert.NotEqual("0", ParamReader.ReadStringVal(val));
            p.WriteSingle(0x1007, (short)0);
        }

        /// <summary>
        /// Alarm view: the drive's current and past alarm records show their code and the
        /// library's description; Clear sends the clear word.
        /// </summary>
        [Fact]
        public void AlarmView_ShowsTheDrivesAlarmAndClearsIt()
        {
            var p = Online();
            p.WriteSingle(0x1100, (short)2);
            p.WriteSingle(0x1110, (short)2);
            try
            {
                var paras = Enumerable.Range(0, 48).Select(i => new ServoParaVal("U1-" + i.ToString("00"))).ToList();
                paras = p.ReadParams(paras);
                var current = paras.First(x => x.SerialNumber == "U1-00");
                Assert.Equal(2, current.Value);
                Assert.Equal(2, paras.First(x => x.SerialNumber == "U1-16").Value);
                Assert.NotNull(p.LoadParamBySerialNumber(current.SerialNumber).Description);
                var alarm = AllServoAlarm.Instance.AlarmLists.FirstOrDefault(x => x.ErrorCode == "E-" + current.Value.ToString("000"));
                Assert.Equal("过流", alarm?.ErrorDescription);
                // Clear
                p.WriteSingle((ushort)0x2000, (short)1);
                Assert.Equal(1, p.ReadVals(0x2000, 1)[0]);
            }
            finally
            {
                p.WriteSingle(0x1100, (short)0);
                p.WriteSingle(0x1110, (short)0);
            }
        }

        /// <summary>
        /// Precision compensation: the opened .rtl's head (start, spacing, count, unit, direction)
        /// goes to PA-71 and its deviations x100 to the PA-78 table; the page reads its settings
        /// back from PA-70.
        /// </summary>
        [Fact]
        public void PrecisionComp_WritesTheRtlTableAndReadsItsSettingsBack()
        {
            var p = Online();
            var path = Path.Combine(Path.GetTempPath(), $"jobs2-{Environment.ProcessId}.rtl");
            File.WriteAllText(path, string.Join("\n",
                "HEADER::", "File type: RTL", "Version no: 2",
                "TARGET DATA::", "Target-count: 3", "Targets: 0 10 20",
                "RUNS::", "Run-count: 1",
                "DEVIATIONS::", "Run Target Data:", "1 1 0.5", "1 2 -0.25", "1 3 0.125"));
            try
            {
                // OpenNew (unit "0-um"), then Write
                var rtl = RTLModel.Init(path);
                double interval = rtl.SingleTarget * 1000, startPos = 0;
                var count = Math.Min(rtl.TargetCount, 100);
                var head = new short[] { (short)(startPos % 10000), (short)(startPos / 10000), (short)(interval % 10000), (short)(interval / 10000), (short)count, 0, 1 };
                p.WriteSingle(RealParaItem.SerialNumToModbusAddress("PA-71"), head);
                var vals = new short[100];
                for (int i = 0; i < rtl.Datas.Count; i++) vals[i] = (short)(rtl.Datas[i].Data * 100);
                p.WriteSingle(RealParaItem.SerialNumToModbusAddress("PA-78"), vals);

                Assert.Equal(new short[] { 50, -25, 12, 0 }, p.ReadVals(RealParaItem.SerialNumToModbusAddress("PA-78"), 4));
                // ReadInitParams
                var back = p.ReadVals(RealParaItem.SerialNumToModbusAddress("PA-70"), 8);
                Assert.Equal(new short[] { 0, 0, 0, 1, 3, 0, 1 }, back.Skip(1));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Soft enable from the bottom panel (StatusController.Enable): the first press enables the
        /// drive, the second disables it again.
        /// </summary>
        [Fact]
        public void BottomPanelSoftEnable_TogglesTheDrive()
        {
            var p = Online();
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            ProjectManager.Instance.CheckStates();
            ProjectManager.Instance.SoftEnable(p.CurrentAxis);
            Assert.True(ProjectManager.Instance.States.Current.IsRun);
            ProjectManager.Instance.SoftEnable(p.CurrentAxis);
            Assert.False(ProjectManager.Instance.States.Current.IsRun);
            Assert.Equal(new short[] { 0 }, p.ReadVals(0x2105, 1));
        }

        /// <summary>
        /// Clear multi-turn and zero calibration (tool menu): each axis of the drive gets the
        /// command word, 1 to clear the turns, 3 to set the zero.
        /// </summary>
        [Fact]
        public void ClearMultiTurnAndZeroCalibration_SendTheirCommand()
        {
            var p = Online();
            var axes = p.GetAxisBytes();
            Assert.Equal(new byte[] { 0 }, axes);
            Assert.DoesNotContain(axes, s => ProjectManager.Instance.States[ProjectManager.Instance.CurrentStationNo, (ServoAxis)s].IsRun);
            axes.ForEach(s => p.WriteSingle(s, 8454, 1));
            Assert.Equal(1, p.ReadVals(0x2106, 1)[0]);
            axes.ForEach(s => p.WriteSingle(s, 8454, 3));
            Assert.Equal(3, p.ReadVals(0x2106, 1)[0]);
        }

        /// <summary>
        /// Developer login (DeveloperLoginViewModel.CheckPwd, whose body names the WPF LeftMenu and
        /// so cannot run here): the gantry password's level shows the gantry page (menu level 2),
        /// the developer password's also the curve analysis (4) and the script page (8); the normal
        /// level shows none. The change is raised for the pages that hang on it (ParamConfig,
        /// VirtualIOConfig).
        /// </summary>
        [Fact]
        public void DeveloperLogin_PasswordSetsTheAccessLevel()
        {
            Assert.False(ProjectManager.Instance.AuthorityLevel.Contains(2));
            Assert.NotEqual(ConstValue.DeveloperPwd, ConstValue.GantryPwd);
            bool? raised = null;
            ServoEvents.AuthorityLevelChanged += (s, e) => raised = e.Value;
            ProjectManager.Instance.AuthorityLevel = AuthorityType.Gantry;
            Assert.True(raised);
            Assert.True(ProjectManager.Instance.AuthorityLevel.Contains(2));
            Assert.False(ProjectManager.Instance.AuthorityLevel.Contains(4));
            ProjectManager.Instance.AuthorityLevel = AuthorityType.Developer;
            Assert.True(ProjectManager.Instance.AuthorityLevel.Contains(4));
            Assert.True(ProjectManager.Instance.AuthorityLevel.Contains(8));
        }
        /// <summary>
        /// Motor identification page (IdentifyConfigViewModel, whose polls are WPF timers): with an
        /// ABZ encoder (PA-01.0 = 1) its rows PA-55, PA-02.1, PA-04, PA-05..PA-09 and PA-02.2 come
        /// from the library; the resolution it shows is PA-56 * 10000 + PA-55; Write keeps the
        /// encoder type in its field of PA-01.
        /// </summary>
        [Fact]
        public void MotorIdentify_AbzRowsResolutionAndEncoderType()
        {
            var p = Online();
            p.WriteSingle(new ServoParaVal("PA-01.0", 1), false);
            Assert.Equal(1, p.ReadParam(new ServoParaVal("PA-01.0")).Value);
            var rows = p.ReadParams(new[] { "PA-55", "PA-02.1", "PA-04", "PA-05", "PA-06", "PA-07", "PA-08", "PA-09", "PA-02.2" }.Select(x => new ServoParaVal(x)).ToList());
            Assert.All(rows, x => Assert.NotNull(p.LoadParamBySerialNumber(x.SerialNumber)));
            var resolution = p.ReadParams(new List<ServoParaVal> { new ServoParaVal("PA-55"), new ServoParaVal("PA-56") });
            Assert.Equal(131072, resolution[1].Value * 10000 + resolution[0].Value);
        }

        /// <summary>
        /// Gantry page (SyncGantryBetaViewModel, whose load hops to the WPF dispatcher): only a
        /// series-70 drive keeps the gantry parameters; the page lists them and Write sends each.
        /// </summary>
        [Fact]
        public void GantryPage_ListsAndWritesTheGantryParametersOfALinearDrive()
        {
            var run = Path.Combine(Path.GetTempPath(), "servodrive-gantry-" + Environment.ProcessId);
            var port = Path.Combine(run, "ttyUSB-gantry");
            Directory.CreateDirectory(run);
            var driveTxt = Path.Combine(run, "drive.txt");
            File.WriteAllText(driveTxt, File.ReadAllText(Path.Combine(Drive.DriveScript.Root, "stubs/ServoDrive/drive.txt")).Replace("0x1201 = 51", "0x1201 = 70"));
            Assert.Equal(port, Drive.DriveScript.Run("start", port, run, driveTxt, Path.Combine(Drive.DriveScript.Root, "data/ParaLib/DL6-20P4-PTA/3710/AllPara.xml")));
            try
            {
                var p = _drive.Online(port);
                Assert.Equal("DL6-20P4-PTA", p.DeviceInfo.Servotype);
                var items = new[] { "P9-50.0", "P9-50.1", "P9-51.0", "P9-51.1", "P9-51.2", "P9-52", "P9-54", "P9-55", "P9-56", "P9-57", "P9-59～P9-60" }
                    .Select(p.LoadParamBySerialNumber).ToList();
                Assert.All(items, x => Assert.NotNull(x));
                items[5].ShowValue = "7";
                Assert.All(items, x => Assert.Equal(ErrorCode.Success, p.WriteSingleWithErrCode(x, true)));
                Assert.Equal(7, p.ReadVals(0x0934, 1)[0]);
            }
            finally
            {
                ProjectManager.Instance.DisConnectCurrent();
                Drive.DriveScript.Run("stop", port, run);
                Directory.Delete(run, true);
            }
        }
    }
}
