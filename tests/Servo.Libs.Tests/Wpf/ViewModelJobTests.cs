using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.ViewModel.ControlConfig;
using Servo.ViewModel.HarmoniousConfig;
using Servo.ViewModel.MonitorConfig;
using ServoView;
using ServoView.ViewModel.MonitorConfig;
using ServoView.ViewModel.MotionConfig;
using ServoView.ViewModel.ParamConfig;
using ServoView.ViewModel.WizardViews;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// Jobs whose view models hold a DispatcherTimer or call the WPF dispatcher, run through the
    /// view models themselves (<see cref="WpfTypes"/>). Where a step shows a WPF window or brush,
    /// the view model stops there with an exception and the test checks what it did before.
    /// </summary>
    public sealed partial class JobsTests
    {
        internal static object Call(object vm, string method, params object[] args)
        {
            try
            {
                return vm.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(vm, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        internal static void Set(object vm, string field, object value) => vm.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, value);

        short Reg(int address) => ProjectManager.Instance.CurrentProject.ReadVals((ushort)address, 1)[0];

        /// <summary>
        /// The jog page (DottingViewModel) on an idle drive in position mode (P0-00 = 0, P0-01 = 0: the page
        /// refuses position jog in bus mode, the library's default), opened after <paramref name="before"/>;
        /// its handler of drive state changes is left out (it would write on states the test does not set).
        /// </summary>
        DottingViewModel Jog(Action<Servo.Project.Project> before = null)
        {
            var p = Online();
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            p.WriteSingle(0x0000, (short)0);
            p.WriteSingle(0x0001, (short)0);
            before?.Invoke(p);
            ProjectManager.Instance.CheckStates();
            var vm = new DottingViewModel();
            var states = ServoEvents.PrjStatesChanged;
            vm.InitData();
            ServoEvents.PrjStatesChanged = states;
            return vm;
        }

        /// <summary>
        /// The jog page hears drive state changes only while open: once it is closed, the drive
        /// going into run writes nothing (its handler would clear the repeat start word P5-35).
        /// </summary>
        [Fact]
        public void Jog_ClosedPageWritesNothingOnStateChanges()
        {
            var p = Online();
            var p535 = Reg(0x0523);
            p.WriteSingle(0x0000, (short)0);
            var vm = new DottingViewModel();
            vm.InitData();
            vm.Dispose();
            p.WriteSingle(0x0523, (short)0x0105);
            p.WriteSingle(0x2105, (short)1);
            ProjectManager.Instance.CheckStates();
            Assert.Equal(0x0105, Reg(0x0523));
            p.WriteSingle(0x2105, (short)0);
            p.WriteSingle(0x0523, p535);
        }

        /// <summary>
        /// Speed jog: the speed goes to both jog speeds in 0.1 rpm; Start enters JOG (0x2100 = 1) and
        /// enables (0x2105), the CW button turns (2) while held and stops (4) on release, Start off
        /// disables and leaves JOG; closing the page puts back every setting it kept on opening
        /// (_saveParameter): the control modes and jog words, and the bit fields of P4-03 and P5-35
        /// with the rest of each word kept.
        /// </summary>
        [Fact]
        public void SpeedJog_EnablesTurnsStopsAndCloseRestoresTheSettingsItKept()
        {
            short[] p0 = null, p4 = null;
            var vm = Jog(p =>
            {
                p.WriteSingle(0x0403, (short)0x0212);
                p.WriteSingle(0x0523, (short)0x0105);
                (p0, p4) = (p.ReadVals(0x0000, 4), p.ReadVals(0x0400, 24));
            });
            Assert.Equal(5, Reg(0x0001));
            vm.Speed = 300;
            Assert.Equal(new short[] { 3000, 3000 }, new[] { Reg(1036), Reg(1043) });

            vm.IsStarted = true;
            Assert.Equal(new short[] { 1, 1 }, new[] { Reg(0x2100), Reg(0x2105) });
            Call(vm, "ClockWise_MouseDown");
            Assert.Equal(2, Reg(0x2100));
            Assert.True(WpfTypes.Timer(vm).IsEnabled);
            Call(vm, "ClockWise_PreviewMouseUp");
            Assert.Equal(4, Reg(0x2100));
            vm.IsStarted = false;
            Assert.Equal(new short[] { 0, 0 }, new[] { Reg(0x2100), Reg(0x2105) });

            vm.Dispose();
            var drive = ProjectManager.Instance.CurrentProject;
            Assert.Equal(p0, drive.ReadVals(0x0000, 4));
            Assert.Equal(p4, drive.ReadVals(0x0400, 24));
            Assert.Equal(0x0105, Reg(0x0523));
        }

        /// <summary>
        /// Position jog (PositionDottingViewModel): opening writes the page's distances; closing
        /// puts back the two distances the drive had before.
        /// </summary>
        [Fact]
        public void PositionJog_CloseRestoresTheDistancesTheDriveHad()
        {
            var p = Online();
            p.WriteSingle(new ServoParaVal("P4-10～P4-11", 1234), true);
            p.WriteSingle(new ServoParaVal("P4-17～P4-18", -4321), true);
            var vm = PositionDottingViewModel.Instance;
            vm.InitData();
            Assert.NotEqual(1234, p.ReadParam(new ServoParaVal("P4-10～P4-11")).Value);
            vm.Dispose();
            Assert.Equal(1234, p.ReadParam(new ServoParaVal("P4-10～P4-11")).Value);
            Assert.Equal(-4321, p.ReadParam(new ServoParaVal("P4-17～P4-18")).Value);
        }

        /// <summary>
        /// Developer login (DeveloperLoginViewModel.CheckPwd): a wrong password leaves the access
        /// level (the page stops at its WPF error box); the developer password sets the developer
        /// level, then the page stops at the left menu it refreshes, a WPF control not shown here.
        /// </summary>
        [Fact]
        public void DeveloperLogin_PasswordSetsTheAccessLevel()
        {
            var vm = Activator.CreateInstance(typeof(ViewHelper).Assembly.GetType("ServoView.ViewModel.Controls.DeveloperLoginViewModel"), true);
            var level = ProjectManager.Instance.AuthorityLevel;
            Assert.ThrowsAny<Exception>(() => Call(vm, "CheckPwd", "000000"));
            Assert.Equal(level, ProjectManager.Instance.AuthorityLevel);
            Assert.Throws<NullReferenceException>(() => Call(vm, "CheckPwd", ConstValue.DeveloperPwd));
            Assert.Equal(AuthorityType.Developer, ProjectManager.Instance.AuthorityLevel);
        }

        /// <summary>
        /// Position jog: a single move writes the distance forward to P4-10 and back to P4-17;
        /// repeat mode 2 (CCW then CW) turns the signs. Enable sets 0x2105 and F sends the move
        /// (8713 = 1), Stop disables.
        /// </summary>
        [Fact]
        public void PositionJog_WritesDistancesEnablesAndMoves()
        {
            var vm = Jog();
            var p = ProjectManager.Instance.CurrentProject;
            int Pair(string name) => (int)ParamReader.ReadDoubleVal(p.Read(new ServoParaVal(name)));
            vm.PosMove = 30000;
            Assert.Equal((30000, -30000), (Pair("P4-10～P4-11"), Pair("P4-17～P4-18")));
            vm.IsRepet = true;
            vm.ModeIndex = 2;
            Assert.Equal((-30000, 30000), (Pair("P4-10～P4-11"), Pair("P4-17～P4-18")));
            vm.IsRepet = false;

            vm.StartEnable = true;
            Assert.Equal(1, Reg(0x2105));
            vm.IsForward = true;
            Assert.Equal(1, Reg(8713));
            Assert.False(vm.IsForward);
            Assert.True(vm.CanStop);
            vm.StopCommand.Execute(null);
            Assert.Equal(0, Reg(0x2105));
            vm.Dispose();
        }

        /// <summary>
        /// Monitor panel (MonitorPanelViewModel): the system group lists the monitor items of the
        /// library with the drive's values (temperature in 0.1 °C shown in °C), and a poll shows the
        /// new value. The signal groups past it colour with WPF brushes, where the panel stops here.
        /// </summary>
        [Fact]
        public void MonitorPanel_ShowsTheDrivesMonitorValues()
        {
            var p = Online();
            p.WriteSingle(0x1000, (short)1500);
            p.WriteSingle(0x1006, (short)415);
            var vm = MonitorPanelViewModel.Instance;
            try
            {
                vm.ServoU0GroupInfo.Clear();
                Assert.ThrowsAny<Exception>(vm.InitData);
                var speed = vm.ServoU0GroupInfo.First(x => x.Content == "电机转速");
                Assert.Equal("1500", speed.Value);
                Assert.Equal("41.5", vm.ServoU0GroupInfo[6].Value);
                p.WriteSingle(0x1000, (short)-20);
                vm.ReadMonitorInfo();
                Assert.ThrowsAny<Exception>(vm.GetMonitorData);
                Assert.Equal("-20", speed.Value);
            }
            finally
            {
                vm.DisposeData();
                p.WriteSingle(0x1000, (short)0);
                p.WriteSingle(0x1006, (short)0);
            }
        }

        /// <summary>
        /// Free monitor (FreeMonitorViewModel): a node of the overview tree lists its parameters;
        /// checking one adds it to the monitor list and each timer tick shows its value read from
        /// the drive; unchecking removes it.
        /// </summary>
        [Fact]
        public void FreeMonitor_PollsTheCheckedParameter()
        {
            var p = Online();
            var checkChanged = FreeMonitorModel.CheckChanged;
            var vm = new FreeMonitorViewModel();
            try
            {
                vm.InitData();
                static IEnumerable<ServoView.ViewModel.Base.TreeNode> All(IEnumerable<ServoView.ViewModel.Base.TreeNode> nodes) => nodes.SelectMany(n => new[] { n }.Concat(All(n.Children ?? new())));
                vm.InitList(All(vm.RootNodes).First(n => n.Items?.Contains("P1-") == true));
                var row = vm.Parameters.First(x => x.SerialNumber == "P1-00");
                Assert.Equal("Hz", row.Unit);
                row.IsChecked = true;
                var shown = Assert.Single(vm.MonitorParams);
                Assert.Equal("0", shown.Value);
                p.WriteSingle(0x0100, (short)311);
                WpfTypes.Timer(vm).RaiseTick();
                Assert.Equal("311", shown.Value);
                row.IsChecked = false;
                Assert.Empty(vm.MonitorParams);
            }
            finally
            {
                vm.DisposeData();
                FreeMonitorModel.CheckChanged = checkChanged;
                p.WriteSingle(0x0100, (short)40);
            }
        }

        /// <summary>
        /// Precision compensation (PrecisionCompViewModel.Write): with the rows of an opened .rtl
        /// (the open dialog is WPF), start 0 and spacing 10 mm in um, the head (start, spacing as
        /// low/high words of 10000, count, unit, direction) goes to PA-71 and the deviations x100 to
        /// the PA-78 table; the success box after it is WPF.
        /// </summary>
        [Fact]
        public void PrecisionComp_WritesTheRtlTable()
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
                var rtl = RTLModel.Init(path);
                var vm = new PrecisionCompViewModel();
                rtl.Datas.ForEach(vm.Datas.Add);
                // As OpenNew leaves them (unit um: spacing x1000).
                Set(vm, "_pointCount", rtl.TargetCount);
                Set(vm, "_interval", rtl.SingleTarget * 1000.0);
                Assert.ThrowsAny<Exception>(() => vm.WriteCommand.Execute(null));
                Assert.Equal(new short[] { 0, 0, 0, 1, 3, 0, 0 }, p.ReadVals(RealParaItem.SerialNumToModbusAddress("PA-71"), 7));
                Assert.Equal(new short[] { 50, -25, 12, 0 }, p.ReadVals(RealParaItem.SerialNumToModbusAddress("PA-78"), 4));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Position loop page (PositionLoopViewModel): its gains, feed-forward and model tracking
        /// gain come from the drive; Write sends them all.
        /// </summary>
        [Fact]
        public void PositionLoopPage_ShowsTheDrivesValuesAndWritesThem()
        {
            var p = Online();
            p.WriteSingle(0x0102, (short)75);
            var vm = PositionLoopViewModel.Instance;
            vm.Init();
            vm.DisposeData();
            Assert.Equal(new[] { "P1-02", "P1-07", "P1-10", "P1-11", "P1-31" }, vm.Parameters.Select(x => x.SerialNumber));
            Assert.Equal("75", vm.Parameters[0].ShowValue);
            vm.Parameters[2].ShowValue = "30";
            vm.Parameters[4].ShowValue = "90";
            vm.WriteCommand.Execute(null);
            Assert.Equal(new short[] { 75, 30, 50, 90 }, new[] { Reg(0x0102), Reg(0x010A), Reg(0x010B), Reg(0x011F) });
        }

        /// <summary>
        /// Drive wizard, motor page (WizardMotorViewModel): shows the drive's motor type (PA-00.0)
        /// and the linear settings for it; the chosen type is written to PA-00.0.
        /// </summary>
        [Fact]
        public void WizardDrive_MotorPageReadsAndWritesTheMotorType()
        {
            var p = Online();
            p.WriteSingle(new ServoParaVal("PA-00.0", 2), false);
            var vm = new WizardMotorViewModel();
            vm.InitData();
            vm.DisposeData();
            Assert.Equal(2, vm.MotorIndex);
            Assert.True(vm.SupportLine);
            Assert.Equal("Visible", typeof(WizardMotorViewModel).GetProperty("LineShow").GetValue(vm).ToString());
            vm.MotorIndex = 1;
            vm.WriteTypeCommand.Execute(null);
            Assert.Equal(1, p.ReadParam(new ServoParaVal("PA-00.0")).Value);
            p.WriteSingle(new ServoParaVal("PA-00.0", 0), false);
        }

        /// <summary>
        /// Rigidity selection (RigidSelectViewModel): the load takes the range and level from P0-04
        /// and lists P2-49 above and P1-00, P1-01, P1-02, P2-35 below; moving the level writes it at
        /// once. The bar chart drawn after each is WPF brushes, where the page stops here (its
        /// constructor and fields are set as the constructor leaves them, less the brushes).
        /// </summary>
        [Fact]
        public void RigiditySelect_ReadsTheRangeAndWritesTheLevel()
        {
            var p = Online();
            p.WriteSingle(0x0004, (short)15);
            var vm = (RigidSelectViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RigidSelectViewModel));
            Set(vm, "_rigidLevel", new ServoParaVal("P0-04"));
            Set(vm, "_val", new ServoParaVal("P2-49"));
            Set(vm, "_vals", new List<ServoParaVal> { new("P1-00"), new("P1-01"), new("P1-02"), new("P2-35") });
            Set(vm, "_ups", new System.Collections.ObjectModel.ObservableCollection<RealParaItem>());
            Set(vm, "_downs", new System.Collections.ObjectModel.ObservableCollection<RealParaItem>());

            Assert.ThrowsAny<Exception>(() => Call(vm, "ReLoadParams", null, null));
            Assert.Equal((0, 31, 15), (vm.RigidRatingMin, vm.RigidRatingMax, vm.RigidRating));
            Assert.Equal("P2-49", Assert.Single(vm.UpParameters).SerialNumber);
            Assert.Equal(new[] { "P1-00", "P1-01", "P1-02", "P2-35" }, vm.DownParameters.Select(x => x.SerialNumber));
            Assert.True(vm.GroupEnabled);

            Set(vm, "_rigidTipShow", false);
            Assert.ThrowsAny<Exception>(() => vm.RigidRating = 16);
            Assert.Equal(16, Reg(0x0004));
            p.WriteSingle(0x0004, (short)12);
        }
    }
}
