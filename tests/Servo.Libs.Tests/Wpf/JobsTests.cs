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
    public sealed class JobsTests : IDisposable
    {
        readonly ProjectDrive _drive;
        readonly Dictionary<FieldInfo, object> _events = new();
        readonly FieldInfo _languageChanged = typeof(LanguageManager).GetField("LanguageChanged", BindingFlags.Instance | BindingFlags.NonPublic);
        readonly object _languageHandlers;

        public JobsTests(ProjectDrive drive)
        {
            _drive = drive;
            if (Servo.Project.ServoProject.ParaLibZip == null) ProjectManager.Instance.Init();
            while (ProjectManager.Instance.CurrentProject != null) ProjectManager.Instance.CloseProject();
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

        Servo.Project.Project Online()
        {
            ProjectManager.Instance.NewProject();
            var p = ProjectManager.Instance.CurrentProject;
            ((SerialPortConfig)p.ConnectionConfig).PortName = _drive.Port;
            ProjectManager.Instance.Connect();
            p.GetDeviceInfo();
            p.InitCurrentParameter();
            p.ReadAllParams();
            return p;
        }

        static void WaitFor(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        }

        /// <summary>
        /// Communication settings (ConfigSerial): OK connects the project with the page's settings
        /// and reads the drive's identity.
        /// </summary>
        [Fact]
        public void ConfigSerial_OkConnectsAndReadsTheDrive()
        {
            ProjectManager.Instance.NewProject();
            var vm = new ConfigSerialViewModel { PortName = _drive.Port };
            vm.OK();
            var p = ProjectManager.Instance.CurrentProject;
            Assert.True(p.IsRunning);
            Assert.Equal("DS5B-20P4-PTA", p.DeviceInfo.Servotype);
            Assert.Equal("3710", p.DeviceInfo.Firmversion);
        }

        /// <summary>
        /// New project (offline): the page offers the shipped library's series, model and version,
        /// and the project its OK builds from them shows the library defaults.
        /// </summary>
        [Fact]
        public void NewProject_OffersTheLibraryAndStartsOffline()
        {
            var vm = new NewProjectViewModel();
            Assert.Equal("DS5B", vm.SelectedServo);
            Assert.Equal("DS5B-20P4-PTA", vm.SelectedMotion);
            Assert.Equal("3710", vm.SelectedVersion);
            Assert.True(vm.CanOK);

            // What OK does with the selection (OK itself takes the WPF window).
            ProjectManager.Instance.NewProject();
            var info = ProjectManager.Instance.CurrentProject.DeviceInfo;
            info.Servotype = vm.SelectedMotion;
            info.Servoseries = (int)Enum.Parse(typeof(ServoModel), vm.SelectedServo);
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
            vm.CheckCommand.Execute(null);
            WaitFor(() => vm.IsEnable && !string.IsNullOrEmpty(vm.Result));
            Assert.Contains("WRITE P1-00", vm.Result);
        }

        /// <summary>
        /// Fast write (tool menu): the WRITE lines reach the drive.
        /// </summary>
        [Fact]
        public void FastWrite_WritesTheLines()
        {
            var p = Online();
            var vm = new FastWriteViewModel { InputText = "WRITE P1-00 66\r\nSLEEP 1\r\nWRITE 0x0101 0x12" };
            vm.WriteDataCommand.Execute(null);
            Assert.Equal(new short[] { 66, 0x12 }, p.ReadVals(0x0100, 2));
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
                LanguageManager.Instance.ChangeCulture("zh-CN");
                Assert.Equal("伺服未连接", node.Header);
            }
            finally
            {
                LanguageManager.Instance.ChangeCulture(was);
            }
        }
    }
}
