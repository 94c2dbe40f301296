using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Servo.BaseTool;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView;
using ServoView.ViewModel.HarmoniousConfig;
using ServoView.ViewModel.OscillogramConfig;
using ServoView.ViewModel.WizardViews;
using Xunit;
using static Servo.Libs.Tests.Wpf.JobsTests;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The remaining tuning, wizard and tool jobs below their views, against the drive stand-in.
    /// The view models hang handlers on the static events that call into WPF when raised, so the
    /// events are put back as they were after each test.
    /// </summary>
    public partial class TuningJobTests : IDisposable
    {
        Dictionary<FieldInfo, object> _events;

        void SaveEvents() => _events = typeof(ServoEvents).GetFields(BindingFlags.Static | BindingFlags.Public)
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToDictionary(f => f, f => f.GetValue(null));

        public void Dispose()
        {
            if (_events != null) foreach (var e in _events) e.Key.SetValue(null, e.Value);
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true) ProjectManager.Instance.DisConnectCurrent();
            while (ProjectManager.Instance.CurrentProject != null) ProjectManager.Instance.CloseProject();
        }

        /// <summary>
        /// Curve analysis (CurveAnalysisViewModel.IsStarted): Start writes the signal set-up (0x0B00..)
        /// and starts it with the speed switch (0x2E07), 0x2105 and 0x2E03; Stop clears them and puts
        /// back the acceleration and deceleration times it zeroed. The constructor needs WPF, so the
        /// page's fields are set as the constructor and the page leave them.
        /// </summary>
        [Fact]
        public void CurveAnalysis_StartWritesTheSignalAndStopRestores()
        {
            var p = Connect();
            p.WriteParams(new List<ServoParaVal> { new("P3-09", 5), new("P3-10", 6) });
            var t = typeof(CurveAnalysisViewModel);
            var vm = (CurveAnalysisViewModel)RuntimeHelpers.GetUninitializedObject(t);
            void Set(string name, object v) => t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, v);
            Set("<ConfigItems>k__BackingField", new System.Collections.ObjectModel.ObservableCollection<DisplayItem>
                { new() { Value = 0 }, new() { Value = 500 }, new() { Value = 50 } });
            Set("_signModeItem", new ItemStruct("阶跃信号", (short)1));
            Set("_signUnitItem", new ItemStruct("速度指令，单位[rpm]", (short)3));
            Set("_signCount", 1);
            Set("_genWay0", true);
            vm.SignTime = 100;
            vm.SignCircle = 2;

            vm.IsStarted = true;
            Assert.Equal(new short[] { 1, 100, 2, 0 }, p.ReadVals(0x0B00, 4));
            Assert.Equal(new short[] { 1, 3 }, p.ReadVals(0x0B05, 2));
            Assert.Equal(new short[] { 0, 500, 50 }, p.ReadVals(0x0B08, 3));
            Assert.Equal(new short[] { 1, 1, 1 }, new[] { p.ReadVals(0x2E07, 1)[0], p.ReadVals(0x2105, 1)[0], p.ReadVals(0x2E03, 1)[0] });
            Assert.Equal(new short[] { 0, 0 }, p.ReadVals(0x0309, 2));

            vm.IsStarted = false;
            Assert.Equal(new short[] { 0, 0, 0 }, new[] { p.ReadVals(0x2E07, 1)[0], p.ReadVals(0x2105, 1)[0], p.ReadVals(0x2E03, 1)[0] });
            Assert.Equal(new short[] { 5, 6 }, p.ReadVals(0x0309, 2));
        }

        /// <summary>
        /// Curve fitting lists a capture's channels by the names RegConfig gives their codes
        /// (CurveFittingViewModel.ConvertChannelName): the motor speed channel is found there.
        /// </summary>
        [Fact]
        public void CurveFitting_ChannelCodesHaveRegisterNames()
        {
            var reg = RegConfig.Instance.Serials[1].Regs.FirstOrDefault(z => z.Value == 1595.ToString("X"));
            Assert.Equal("电机转速", reg?.Name);
        }

        /// <summary>
        /// Resonance suppression filter 2 (ResonanceSuppressionFilterModel): loaded from the drive's
        /// values as ResonanceSupFilterViewModel reads them, Write turns the filter on and writes its
        /// frequency, bandwidth and depth. The success box after the write needs WPF.
        /// </summary>
        [Fact]
        public void ResonanceFilter_WriteTurnsOnAndWritesTheValues()
        {
            var p = Connect();
            var names = new[] { "P2-69.1", "P2-74", "P2-75", "P2-76" };
            var filter = new ResonanceSuppressionFilterModel();
            filter.InitForm(0, names[0], names[1], names[2], names[3], "2", p.ReadParams(names.Select(x => new ServoParaVal(x)).ToList()));
            Assert.Equal(p.ReadVals(0x024A, 1)[0], filter.Freq);

            filter.Freq = 1200;
            filter.BandWidth = 3;
            filter.Depth = 10;
            Assert.ThrowsAny<Exception>(() => filter.WriteCommand.Execute(null));
            Assert.Equal(new short[] { 1200, 3, 10 }, p.ReadVals(0x024A, 3));
            Assert.Equal(1, p.ReadParam(new ServoParaVal("P2-69.1")).Value);
        }

        /// <summary>
        /// Resonance suppression page (ResonanceSupFilterViewModel): once the drive is back online
        /// its values are read once, not on every tick, so an edit made after that stays.
        /// </summary>
        [Fact]
        public void ResonanceFilter_BackOnlineReadsOnceAndKeepsAnEdit()
        {
            var p = Connect();
            var t = typeof(ServoView.ViewModel.Controls.ResonanceSupFilterViewModel);
            var vm = Activator.CreateInstance(t, true);
            var names = new[] { "P2-69.1", "P2-74", "P2-75", "P2-76" };
            var filter = new ResonanceSuppressionFilterModel();
            filter.InitForm(0, names[0], names[1], names[2], names[3], "2", p.ReadParams(names.Select(x => new ServoParaVal(x)).ToList()));
            ((List<ResonanceSuppressionFilterModel>)t.GetField("_listRes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm)).Add(filter);
            // as an offline tick leaves it
            t.GetField("_initReadDataFlag", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, true);
            Call(vm, "_timer_Tick", null, EventArgs.Empty);
            filter.Freq = 1234;
            Call(vm, "_timer_Tick", null, EventArgs.Empty);
            Assert.Equal(1234, filter.Freq);
        }

        /// <summary>
        /// Application wizard, control type page: ticking a mode (RadioShowModel) writes it to P0-01.
        /// </summary>
        [Fact]
        public void WizardApplication_ControlTypeWritesTheMode()
        {
            var p = Connect();
            var old = p.ReadVals(0x0001, 1)[0];
            new RadioShowModel { Value = 6 }.Checked = true;
            Assert.Equal(6, p.ReadVals(0x0001, 1)[0]);
            p.WriteSingle(0x0001, old);
        }

        /// <summary>
        /// Expert mode (ExpertModeViewModel): lists the tuning parameters; an edit in its list
        /// (UpdateParams on ParamsModified) is written to the drive while online.
        /// </summary>
        [Fact]
        public void ExpertMode_AnEditGoesToTheDrive()
        {
            SaveEvents();
            ServoEvents.ParamsModified = null;
            var p = Connect();
            var vm = ExpertModeViewModel.Instance;
            vm.InitData();
            vm.InitEvents();
            Assert.Contains(vm.Parameters, x => x.SerialNumber == "P0-04");
            Assert.Contains(vm.Parameters, x => x.SerialNumber == "P6-02");
            vm.Parameters.First(x => x.SerialNumber == "P1-27").ShowValue = "120";
            vm.DisposeEvents();
            Assert.Equal(120, p.ReadVals(0x011B, 1)[0]);
            p.WriteSingle(0x011B, (short)0);
        }
    }
}
