using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Libs.Tests.Projects;
using Servo.Project.Utility;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using ServoView;
using ServoView.ViewModel.Base;
using ServoView.ViewModel.ParamConfig;
using ServoView.ViewModel.ProjectViews;
using ServoView.ViewModel.SerialConnConfig;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The WPF program's jobs through their view models (those that load without WPF) against the
    /// drive stand-in. Handlers the view models hang on the static events call into WPF when raised,
    /// so the events are put back as they were after each test.
    /// </summary>
    [Collection("ProjectManager")]
    public sealed partial class JobsTests : IDisposable
    {
        readonly ProjectDrive _drive;
        readonly Dictionary<FieldInfo, object> _events = new();
        readonly FieldInfo _languageChanged = typeof(LanguageManager).GetField("LanguageChanged", BindingFlags.Instance | BindingFlags.NonPublic);
        readonly object _languageHandlers;

        public JobsTests(ProjectDrive drive)
        {
            _drive = drive;
            _drive.Reset();
            foreach (var f in typeof(ServoEvents).GetFields(BindingFlags.Static | BindingFlags.Public).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                _events[f] = f.GetValue(null);
            _languageHandlers = _languageChanged.GetValue(LanguageManager.Instance);
        }

        public void Dispose()
        {
            foreach (var e in _events) e.Key.SetValue(null, e.Value);
            _languageChanged.SetValue(LanguageManager.Instance, _languageHandlers);
            ProjectManager.Instance.AuthorityLevel = AuthorityType.Normal;
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true) ProjectManager.Instance.DisConnectCurrent();
            while (ProjectManager.Instance.CurrentProject != null) ProjectManager.Instance.CloseProject();
        }

        Servo.Project.Project Online() => _drive.Online();

        static void WaitFor(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < 30000) Thread.Sleep(20);
        }

        /// <summary>
        /// Communication settings (ConfigSerial): OK connects the project with the page's settings
        /// and reads the drive's identity, which the drive information page (MainConnectViewModel)
        /// shows: model, firmware, hardware version, run time, power frequency and the motor row.
        /// </summary>
        [Fact]
        public void ConfigSerial_OkConnectsAndTheInfoPageShowsTheDrive()
        {
            ProjectManager.Instance.NewProject();
            var vm = new ConfigSerialViewModel { PortName = _drive.Port };
            vm.OK();
            Assert.True(ProjectManager.Instance.CurrentProject.IsRunning);
            var info = MainConnectViewModel.Instance;
            Assert.Equal(new[] { "DS5B-20P4-PTA", "3710", "0102", "120:30:5", "50" }, new[] { info.ServoType, info.FirmVersion, info.HardVersion, info.Runtime, info.Powfrequency });
            var motor = Assert.Single(info.MotorBaiscInfos);
            Assert.Equal("3000", motor.Ratedspeed);
            Assert.Equal(2.8m, motor.Ratedcurrent);
        }

        /// <summary>
        /// New project (offline): the page offers the shipped library's series, model and version,
        /// and the project its OK builds from them shows the library defaults.
        /// </summary>
        [Fact]
        public void NewProject_OffersTheLibraryAndStartsOffline()
        {
            var vm = new NewProjectViewModel();
            Assert.Equal(new[] { "DL6", "DS5B" }, vm.ServoList);
            vm.SelectedServo = "DS5B";
            Assert.Equal("DS5B-20P4-PTA", vm.SelectedMotion);
            Assert.Contains("3710", vm.VersionList);
            vm.SelectedVersion = "3710";
            Assert.True(vm.CanOK);

            // What OK does with the selection (OK itself takes the WPF window).
            ProjectManager.Instance.NewProject();
            var info = ProjectManager.Instance.CurrentProject.DeviceInfo;
            info.Servotype = vm.SelectedMotion;
            info.Servoseries = (int)Enum.Parse(typeof(Servo.BaseTool.Tools.ServoModel), vm.SelectedServo);
            info.ServoModelVal = Servo.Project.ServoProject.Serials.First(x => x.SerialName == vm.SelectedServo).SerialVal;
            info.Firmversion = vm.SelectedVersion;
            ProjectManager.Instance.CurrentProject.StartOffLine();
            Assert.Equal("40", ProjectManager.Instance.CurrentProject.SearchParams("P1-00").First(x => x.SerialNumber == "P1-00").ShowValue);
        }

        /// <summary>
        /// Parameter table: the group tree of ParamConfigAll, a group's list, search, an edit and the
        /// write of the modified list (CompareWrite), and the compare against other values.
        /// </summary>
        [Fact]
        public void ParamTable_TreeSearchWriteAndCompare()
        {
            var p = Online();
            var tree = new ParamConfigViewModel();
            Assert.NotEmpty(tree.RootNodes);
            static IEnumerable<TreeNode> All(IEnumerable<TreeNode> nodes) => nodes.SelectMany(n => new[] { n }.Concat(All(n.Children ?? new())));
            var group = All(tree.RootNodes).First(n => n.Items?.Count > 0);
            Assert.NotEmpty(p.GetParamsByName(group.Items, true));

            var item = p.SearchParams("P1-00").First(x => x.SerialNumber == "P1-00");
            item.ShowValue = "55";
            var modified = p.LoadModifiedParams();
            Assert.Contains(modified, x => x.SerialNumber == "P1-00");
            Assert.True(p.WriteInfos(modified));
            Assert.Equal(55, p.ReadVals(0x0100, 1)[0]);

            var raw = p.GetAllFormParams(true);
            var other = raw.Select(x => x.SerialNumber == "P1-00" ? new ServoParaVal("P1-00", 40) : x).ToList();
            var dif = ParamCompareViewModel.Comparison_Parameter(p.DeviceInfo.Servotype, raw, other, p.Params.AllParas[p.CurrentAxis]);
            Assert.Equal("P1-00", Assert.Single(dif).SerialNumber);
        }

        /// <summary>
        /// Fast .svo download (tool menu, MainWindowModel.FastDownload): a saved parameter file is
        /// checked against the connected drive and only its differing values are written.
        /// </summary>
        [Fact]
        public void FastDownload_WritesTheFilesDifferingValues()
        {
            var p = Online();
            var data = p.GetSaveData();
            data.Group.First(x => x.SerialNumber == "P1-01").SetValue(new short[] { 321 });
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"jobs1-{Environment.ProcessId}.svo");
            Servo.BaseTool.Tools.XmlHelper.WriteXml(data, file);
            try
            {
                var loaded = Servo.BaseTool.Tools.XmlHelper.LoadXml<SaveSevroPgroupData>(file);
                Assert.True(p.DeviceInfo.IsSameSerialType(loaded.SevroSerial, out _));
                Assert.True(p.DeviceInfo.IsSameSerialNum(loaded.ServoSerialNum));
                p.LoadParams(loaded, request: true);
                var changes = p.LoadModifiedParams();
                Assert.Equal("P1-01", Assert.Single(changes).SerialNumber);
                Assert.True(p.WriteInfos(changes));
                Assert.Equal(321, p.ReadVals(0x0101, 1)[0]);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        /// <summary>
        /// Limit page: shows its speed and current limits; an edit in its grid goes to the drive.
        /// </summary>
        [Fact]
        public void LimitPage_ShowsLimitsAndWritesAnEdit()
        {
            var p = Online();
            var vm = new LimitViewModel();
            vm.InitData();
            Assert.Equal(8, vm.ParametersSpeed.Count);
            Assert.Equal(8, vm.ParametersCur.Count);
            vm.InitParams();
            var fwd = vm.ParametersSpeed.First(x => x.SerialNumber == "P3-14");
            fwd.ShowValue = "5000";
            vm.DisposeParams();
            Assert.Equal(5000, p.ReadVals(0x030E, 1)[0]);
        }

        /// <summary>
        /// Digital IO page: every input terminal shows its function field (the low byte of its
        /// word); an edit of that field reaches the drive and keeps the rest of the word.
        /// </summary>
        [Fact]
        public void DigitIOPage_ShowsTerminalFunctionsAndWritesAnEdit()
        {
            var p = Online();
            var vm = new DigitIOViewModel();
            vm.Init();
            Assert.Equal(17, vm.ParametersIn.Count);
            Assert.Equal(18, vm.ParametersOut.Count);
            var in1 = vm.ParametersIn.First(x => x.SerialNumber == "P5-20.0～1");
            Assert.Equal(1, Convert.ToInt32(in1.ShowValue, 16));
            p.WriteSingle(0x0514, 0x0101);
            vm.InitParams();
            in1.ShowValue = "5";
            vm.DisposeParams();
            Assert.Equal(0x0105, p.ReadVals(0x0514, 1)[0]);
        }

        /// <summary>
        /// Virtual IO page: its two lists, P3-00..P3-04 and P3-23..P3-27, from the drive; an edit
        /// reaches the drive.
        /// </summary>
        [Fact]
        public void VirtualIOPage_ShowsItsListsAndWritesAnEdit()
        {
            var p = Online();
            var vm = new VirtualIOViewModel();
            vm.Init();
            Assert.Equal(new[] { "P3-00", "P3-01", "P3-02", "P3-03", "P3-04" }, vm.ParametersSpeed.Select(x => x.SerialNumber));
            Assert.Equal(new[] { "P3-23", "P3-24", "P3-25", "P3-26", "P3-27" }, vm.ParametersToqure.Select(x => x.SerialNumber));
            vm.InitParams();
            vm.ParametersToqure[1].ShowValue = "3";
            vm.DisposeParams();
            Assert.Equal(3, p.ReadVals(0x0318, 1)[0]);
        }

        /// <summary>
        /// Speed loop page: shows its gains from the drive; an edit in its grid reaches the drive.
        /// </summary>
        [Fact]
        public void SpeedLoopPage_ShowsGainsAndWritesAnEdit()
        {
            var p = Online();
            var vm = Servo.ViewModel.ControlConfig.SpeedLoopViewModel.Instance;
            vm.Init();
            var gain = vm.Parameters.First(x => x.SerialNumber == "P1-00");
            Assert.Equal(p.ReadVals(0x0100, 1)[0].ToString(), gain.ShowValue);
            gain.ShowValue = "48";
            vm.DisposeData();
            Assert.Equal(48, p.ReadVals(0x0100, 1)[0]);
        }

        /// <summary>
        /// Current loop page, controller form (CurrentControllerFormViewModel): both gain and
        /// integral time constant sets come from the drive; an edit reaches the drive.
        /// </summary>
        [Fact]
        public void CurrentController_ShowsBothSetsAndWritesAnEdit()
        {
            var p = Online();
            var vm = ServoView.ViewModel.ControlConfig.CurrentControllerFormViewModel.Instance;
            vm.Init();
            Assert.Equal(new[] { "P1-65", "P1-66", "P1-67", "P1-68" }, vm.Parameters.Select(x => x.SerialNumber).OrderBy(x => x));
            vm.Parameters.First(x => x.SerialNumber == "P1-67").ShowValue = "2000";
            vm.Dispose();
            Assert.Equal(2000, p.ReadVals(0x0143, 1)[0]);
        }

        /// <summary>
        /// Coiled read-write script: WRITE, READ and SLEEP lines run in order against the drive.
        /// </summary>
        [Fact]
        public void CoiledScript_WritesReadsAndSleeps()
        {
            var p = Online();
            var vm = new CoiledRWViewModel { Input = "WRITE P1-00 123\nREAD P1-00\nSLEEP 5\nWRITE 0x0101 77" };
            vm.WriteCommand.Execute(null);
            WaitFor(() => vm.IsEnable && vm.Result?.Contains(LanguageManager.Instance.GetResoucesString("完成")) == true);
            Assert.Contains("P1-00 : 123", vm.Result);
            Assert.Equal(new short[] { 123, 77 }, p.ReadVals(0x0100, 2));

            vm.Input = "WRITE P1-00\nREAD P1-00";
            vm.Result = null;
            vm.CheckCommand.Execute(null);
            WaitFor(() => vm.IsEnable && !string.IsNullOrEmpty(vm.Result));
            Assert.Contains("WRITE P1-00", vm.Result);
        }

        /// <summary>
        /// EtherCAT scan (MainConnect ScanNet): the master finds the vendor's slave, and the project
        /// set up for it as ScanNet does connects over EtherCAT and reads the drive's identity.
        /// </summary>
        [Fact]
        public void EtherCatScan_ConnectsTheFoundSlaveAndReadsItsIdentity()
        {
            var name = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi("\\Device\\NPF_standin0");
            Assert.Equal(1, global::Conn.SoemDllFunc.ec_init(name));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(name);
            Assert.Equal(1, global::Conn.SoemDllFunc.ec_config_init(0x00));
            Assert.Equal(1366u, global::Conn.SoemDllFunc.EctGetSlaveVendID(1));

            ProjectManager.Instance.NewProject();
            var p = ProjectManager.Instance.CurrentProject;
            p.ConnManager.ConnectionType = global::Conn.ConnectType.Ethernet;
            p.ConnectionConfig = new EtherNetConfig { IsPeltaRoServo = true };
            p.ConnectionConfig.StationNo.Clear();
            p.ConnectionConfig.StationNo = new List<int> { 1 };
            ProjectManager.Instance.Connect(global::Conn.ConnectType.Ethernet);
            p.GetDeviceInfo();
            Assert.True(p.IsRunning);
            Assert.Equal("DS5B-20P4-PTA", p.DeviceInfo.Servotype);
        }

        /// <summary>
        /// Soft restart (toolbar): the drive gets the restart word.
        /// </summary>
        [Fact]
        public void SoftRestart_SendsTheRestartWord()
        {
            var p = Online();
            Servo.Project.Common.TuningConfiguration.SoftStaringServo(writeValue: true);
            Assert.Equal(0x7418, p.ReadVals(0x2D02, 1)[0]);
        }

        /// <summary>
        /// Language switch: texts the pages look up follow the chosen culture.
        /// </summary>
        [Fact]
        public void Language_SwitchChangesTheShownTexts()
        {
            _languageChanged.SetValue(LanguageManager.Instance, null);
            var node = new TreeNode("伺服未连接");
            var was = LanguageManager.Instance.IsCn ? "zh-CN" : "en-US";
            try
            {
                LanguageManager.Instance.ChangeCulture("en-US");
                Assert.NotEqual("伺服未连接", node.Header);
                // Every top-menu text (TopMenu.xaml's converter parameters) has its English.
                var converter = new System.Text.RegularExpressions.Regex("ConverterParameter=([^}]+)}");
                foreach (System.Text.RegularExpressions.Match m in converter.Matches(System.IO.File.ReadAllText(System.IO.Path.Combine(Servo.Libs.Tests.Drive.DriveScript.Root, "008_ServoView/src/ServoView/View/TopMenu.xaml"))))
                {
                    var key = m.Groups[1].Value;
                    var text = Servo.Resources.Properties.Resources.ResourceManager.GetString(key) ?? LanguageManager.Instance.GetResoucesString(key);
                    Assert.True(text.All(c => c < 0x3000), key);
                }
                LanguageManager.Instance.ChangeCulture("zh-CN");
                Assert.Equal("伺服未连接", node.Header);
            }
            finally
            {
                LanguageManager.Instance.ChangeCulture(was);
            }
        }

        /// <summary>
        /// Return to zero (ReturnZeroViewModel): the library's homing parameters and methods;
        /// choosing a method writes it, Start enables and sets the homing start, End clears it.
        /// </summary>
        [Fact]
        public void ReturnZero_WritesTheMethodStartsAndEnds()
        {
            var p = Online();
            var vm = new ServoView.ViewModel.MotionConfig.ReturnZeroViewModel();
            vm.InitParams();
            Assert.Equal(new[] { "P0-94～P0-95", "P4-30", "P4-31", "P4-32" }, vm.Parameters.Select(x => x.SerialNumber).OrderBy(x => x));
            Assert.Equal(4, vm.Modes.Count);
            vm.SelectedMode = vm.Modes[2];
            Assert.Equal(2, p.ReadVals(0x041E, 1)[0]);
            vm.StartCommand.Execute(null);
            Assert.Equal(1, p.ReadVals(0x0422, 1)[0]);
            vm.EndCommand.Execute(null);
            Assert.Equal(0, p.ReadVals(0x0422, 1)[0]);
            vm.DisposeParams();
        }

        /// <summary>
        /// Theme switch (App.ChangeResources): only keys both theme dictionaries hold are replaced,
        /// so the blue theme must hold every key of the default one.
        /// </summary>
        [Fact]
        public void ThemeSwitch_BlueThemeReplacesEveryDefaultKey()
        {
            static string[] Keys(string file) => System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(Servo.Libs.Tests.Drive.DriveScript.Root, "Servo.DefaultTheme", file)).Root.Elements()
                .Select(e => (string)e.Attribute(System.Xml.Linq.XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml"))).ToArray();
            Assert.NotEmpty(Keys("DefaultTheme.xaml"));
            Assert.Equal(Keys("DefaultTheme.xaml").OrderBy(k => k), Keys("BlueTheme.xaml").OrderBy(k => k));
        }
    }
}
