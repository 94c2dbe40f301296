using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Config;
using Servo.Project.Enums;
using Servo.Project.Utility;
using Servo.Libs.Tests.Drive;
using ServoView;
using Xunit;

namespace Servo.Libs.Tests.Projects
{
    /// <summary>
    /// ProjectManager is one instance per process: every test of it runs in this collection.
    /// </summary>
    [CollectionDefinition("ProjectManager")]
    public class ProjectManagerCollection : ICollectionFixture<ProjectDrive>
    {
    }

    /// <summary>
    /// The drive stand-in (stubs/drive.sh) on a pty link of its own.
    /// </summary>
    public sealed class ProjectDrive : IDisposable
    {
        public readonly string Port;
        readonly string _run;

        public ProjectDrive()
        {
            _run = Path.Combine(Path.GetTempPath(), "servodrive-project-" + Environment.ProcessId);
            Port = Path.Combine(_run, "ttyUSB-project");
            Directory.CreateDirectory(_run);
            Assert.Equal(Port, DriveScript.Run("start", Port, _run));
        }

        /// <summary>
        /// Starts the project manager once per process and closes what an earlier test left open.
        /// </summary>
        public void Reset()
        {
            if (Servo.Project.ServoProject.Serials.Count == 0) ProjectManager.Instance.Init();
            while (ProjectManager.Instance.CurrentProject != null) ProjectManager.Instance.CloseProject();
        }

        /// <summary>
        /// A new project connected to the stand-in, identity and parameters read, as the connect page leaves it.
        /// </summary>
        public Servo.Project.Project Online(string port = null)
        {
            ProjectManager.Instance.NewProject();
            var p = ProjectManager.Instance.CurrentProject;
            ((SerialPortConfig)p.ConnectionConfig).PortName = port ?? Port;
            ProjectManager.Instance.Connect();
            p.GetDeviceInfo();
            p.InitCurrentParameter();
            p.ReadAllParams();
            return p;
        }

        /// <summary>
        /// Starts a second stand-in in run answering as a series-70 linear drive (the DL6 table),
        /// and gives its port.
        /// </summary>
        public static string StartLinear(string run)
        {
            var port = Path.Combine(run, "ttyUSB-linear");
            Directory.CreateDirectory(run);
            var driveTxt = Path.Combine(run, "drive.txt");
            File.WriteAllText(driveTxt, File.ReadAllText(Path.Combine(DriveScript.Root, "stubs/ServoDrive/drive.txt")).Replace("0x1201 = 51", "0x1201 = 70"));
            Assert.Equal(port, DriveScript.Run("start", port, run, driveTxt, Path.Combine(DriveScript.Root, "data/ParaLib/DL6-20P4-PTA/3710/AllPara.xml")));
            return port;
        }

        public void Dispose()
        {
            DriveScript.Run("stop", Port, _run);
            Directory.Delete(_run, true);
        }
    }

    [Collection("ProjectManager")]
    public class ProjectTests
    {
        readonly ProjectDrive _drive;

        public ProjectTests(ProjectDrive drive)
        {
            _drive = drive;
            _drive.Reset();
        }

        /// <summary>
        /// As NewProjectViewModel.OK: a project for a model and firmware of the library, no drive.
        /// </summary>
        static Servo.Project.Project NewOffline()
        {
            ProjectManager.Instance.NewProject();
            var p = ProjectManager.Instance.CurrentProject;
            p.DeviceInfo.Servotype = "DS5B-20P4-PTA";
            p.DeviceInfo.Servoseries = (int)ServoModel.DS5B;
            p.DeviceInfo.Firmversion = "3710";
            p.StartOffLine();
            return p;
        }

        Servo.Project.Project Connected()
        {
            ProjectManager.Instance.NewProject();
            var p = ProjectManager.Instance.CurrentProject;
            ((SerialPortConfig)p.ConnectionConfig).PortName = _drive.Port;
            ProjectManager.Instance.Connect();
            Assert.True(p.ConnManager.Connection.IsConnected);
            p.GetDeviceInfo();
            return p;
        }

        [Fact]
        public void Offline_ProjectFromLibrary_ShowsLibraryDefaults()
        {
            var p = NewOffline();
            Assert.True(p.ParamsLoaded);
            Assert.Equal(12, p.GetParamVal("P0-04").Value);
            // A 32-bit pair shows its whole value: P0-11～P0-12 = 10000 is stored {0, 1}.
            Assert.Equal(new short[] { 0, 1 }, p.GetParamVal("P0-11～P0-12").ShortsValue);
            Assert.Equal("10000", p.GetParamsByName(new List<string> { "P0-11～P0-12" }, dowithoutput: false)[0].ShowValue);
            Assert.Contains(p.SearchParams("P7-1"), x => x.SerialNumber == "P7-11");
            // P-group addresses: P7-11 is register 0x070B.
            Assert.Equal(0x070B, p.LoadParamBySerialNumber("P7-11").ModbusAddress);
        }

        /// <summary>
        /// A writable entry the library gives no limits (Min = Max = 0) passes a new value to the
        /// project like any other entry.
        /// </summary>
        [Fact]
        public void ParamEntryWithoutLimits_SetValueReachesTheProject()
        {
            var p = NewOffline();
            new RealParaItem { SerialNumber = "P0-04" }.SetShowValue(new short[] { 17 });
            Assert.Equal(new short[] { 17 }, Assert.Single(p.LoadModifiedParams()).ModifiedValue);
        }

        [Fact]
        public void ProjectBundle_SaveAndOpen_KeepsTheValues()
        {
            var p = NewOffline();
            p.UpdatePara("P0-04", new short[] { 17 });
            p.UpdatePara("P0-11～P0-12", new short[] { 4567, 12 });
            var path = Path.Combine(Path.GetTempPath(), $"prj-{Guid.NewGuid():N}.spro");
            try
            {
                new ServoDatas { PgroupData = p.GetSaveData() }.SaveFile(path);
                ProjectManager.Instance.CloseProject();

                // As MainWindowModel opens a .spro: a new project, then the bundle's parameters.
                ProjectManager.Instance.NewProject();
                var datas = new ServoDatas();
                Assert.True(datas.OpenFile(path));
                ProjectManager.Instance.CurrentProject.LoadParams(datas.PgroupData, request: false);
                var q = ProjectManager.Instance.CurrentProject;
                Assert.Equal("DS5B-20P4-PTA", q.DeviceInfo.Servotype);
                Assert.Equal(17, q.GetParamVal("P0-04").Value);
                Assert.Equal(new short[] { 4567, 12 }, q.GetParamVal("P0-11～P0-12").ShortsValue);
                Assert.Equal(100, q.GetParamVal("P0-07").Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Drive_Status()
        {
            var p = Connected();
            p.InitCurrentParameter();
            // Sub-state 0 of 0x1F0A is Init (no flag); 1 is Idle.
            p.WriteSingle(0, 0x1F0A, new short[] { 0 });
            Assert.Equal(ErrorCode.Success, p.AchServoCurrentStatus(0, out var status));
            Assert.Equal(ServoStatus.Init, status);
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            p.AchServoCurrentStatus(0, out status);
            Assert.Equal(ServoStatus.Idle, status);
            ProjectManager.Instance.CheckStates();
            Assert.True(ProjectManager.Instance.States.Current.IsBb);
            ProjectManager.Instance.DisConnectCurrent();
        }

        /// <summary>
        /// A full parameter read that throws (here a progress handler) still turns the status
        /// checking, held off during the read, back on.
        /// </summary>
        [Fact]
        public void ReadAllParams_AFailedReadTurnsCheckingBackOn()
        {
            var p = Connected();
            p.InitCurrentParameter();
            var progress = ServoEvents.ProcessChanged;
            ServoEvents.ProcessChanged = (s, e) => throw new TimeoutException();
            try { Assert.Throws<TimeoutException>(p.ReadAllParams); }
            finally { ServoEvents.ProcessChanged = progress; }
            Assert.True((bool)typeof(ProjectManager).GetField("_checkFlag", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            ProjectManager.Instance.DisConnectCurrent();
        }

        [Fact]
        public void Drive_SampleResetStartsACaptureThatEndsDone()
        {
            var p = Connected();
            p.SampleReset();
            Assert.Equal(SampleStat.DONE, p.GetStat(0));
            ProjectManager.Instance.DisConnectCurrent();
        }

        [Fact]
        public void Tuning_DefaultValuesAndJogDirectionWriteTheirBits()
        {
            var p = Connected();
            p.InitCurrentParameter();
            p.ReadAllParams();
            p.WriteSingle(0, 0x023C, new short[] { 0x1237 });
            TuningConfiguration.DefaultValWrite(0, true, isSetting: false);
            Assert.Equal(new short[] { 0x1230 }, p.ReadVals(0x023C, 1));
            Assert.Equal(new short[] { 13 }, p.ReadVals(0x0004, 1));
            p.WriteSingle(new ServoParaVal("P0-04", new short[] { 12 }));

            // Jog direction: only the low 4 bits of 0x0256 change (P0-05 = 0: forward is 1).
            p.WriteSingle(0, 0x0256, new short[] { 0x00A0 });
            TuningConfiguration.MoveDirection(0, true);
            Assert.Equal(new short[] { 0x00A1 }, p.ReadVals(0x0256, 1));
            ProjectManager.Instance.DisConnectCurrent();
        }

        /// <summary>
        /// A bit field read by name from the form data (GetFormVal, as the DDR motor pages read
        /// PA-23.0 for the unit of PA-52) is its digit of the word the drive holds.
        /// </summary>
        [Fact]
        public void FormValueOfABitFieldIsItsDigitOfTheWord()
        {
            var p = _drive.Online();
            try
            {
                p.WriteSingle(new ServoParaVal("PA-23", new short[] { 0x0021 }));
                Assert.Equal(1, p.GetFormVal("PA-23.0").Value);
                Assert.Equal(2, p.GetFormVal("PA-23.1").Value);
            }
            finally
            {
                p.WriteSingle(new ServoParaVal("PA-23", new short[] { 0 }));
                ProjectManager.Instance.DisConnectCurrent();
            }
        }

        [Fact]
        public void LibraryTables_AlarmMonitorTuningAndSampling()
        {
            NewOffline();
            var alarm = AllServoAlarm.Instance.AlarmLists.First(x => x.ErrorCode == "E-002");
            Assert.Equal("过流", alarm.ErrorDescription);

            var monitor = new AllMonitorType();
            monitor.ReadMonitorXml();
            Assert.Equal(6, monitor.AllTypes.Count);

            TuningConfiguration.InitStatusInfo();
            Assert.Equal("整定状态", TuningConfiguration.InitstatusRegDg());
            Assert.Contains("P2-47", TuningConfiguration.InitupdatedParaDg());

            RTMonitorFreq.Instance.Read();
            Assert.Contains(RTMonitorFreq.Instance.BaudRates, x => x.BaundRateNum == 9);
            Assert.NotEmpty(RegConfig.Instance.Serials[1].Regs);
        }

        [Fact]
        public void Rtl_ParsesHeaderTargetsAndFirstRun()
        {
            var path = Path.Combine(Path.GetTempPath(), $"cal-{Guid.NewGuid():N}.rtl");
            File.WriteAllText(path, string.Join("\n",
                "HEADER::", "File type: RTL", "Version no: 2",
                "TARGET DATA::", "Target-count: 3", "Targets: 0 10 20",
                "USER-TEXT::", "Machine: M1", "Axis: X", "Final Data: 5 7",
                "RUNS::", "Run-count: 2",
                "DEVIATIONS::", "Run Target Data:", "1 1 0.5", "1 2 -0.25", "1 3 0.125", "2 1 0.4",
                "ENVIRONMENT::", "Air temp: 20.1 20.3 1"));
            try
            {
                var rtl = RTLModel.Init(path);
                Assert.Equal(3u, rtl.TargetCount);
                Assert.Equal(10, rtl.SingleTarget);
                Assert.Equal(2, rtl.RunCount);
                Assert.Equal(new[] { 0.5, -0.25, 0.125 }, rtl.Datas.Select(x => x.Data));
                Assert.Equal((5, 7), rtl.FinalData);
                Assert.Equal(20.3, rtl.AirTemp.Data2);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
