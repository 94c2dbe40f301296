using System;
using System.Linq;
using Servo.Project.Utility;
using Servo.ViewModel.HarmoniousConfig;
using Servo.ViewModel.ParamConfig;
using ServoView;
using ServoView.ViewModel.HarmoniousConfig;
using Xunit;
using static Servo.Libs.Tests.Wpf.JobsTests;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// Tuning, wizard and motor jobs through their view models (see <see cref="WpfTypes"/>).
    /// </summary>
    public partial class TuningJobTests
    {
        /// <summary>
        /// Connected to the drive in normal operating mode (0x1F0E), idle (0x1F0A).
        /// </summary>
        Servo.Project.Project Idle()
        {
            SaveEvents();
            var p = Connect();
            p.WriteSingle(0, 0x1F0E, new short[] { 0 });
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            ProjectManager.Instance.CheckStates();
            return p;
        }

        short Reg(int address) => ProjectManager.Instance.CurrentProject.ReadVals((ushort)address, 1)[0];

        /// <summary>
        /// Auto-tune (RegulateViewModel.Judge): an error code from the drive (UF-25) while tuning
        /// ends the tuning as failed, not as a success.
        /// </summary>
        [Fact]
        public void AutoTune_ADriveErrorWhileTuningIsShownAsAFailure()
        {
            var p = Idle();
            p.WriteSingle(0, 0x1F18, new short[] { 1, -3 });
            var vm = new RegulateViewModel(i => true);
            Call(vm, "Judge", false);
            var result = (string)typeof(RegulateViewModel).GetField("_tuneresult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(vm);
            Assert.StartsWith(Servo.BaseTool.LanguageManager.Instance.Tr("自整定失败"), result);
            p.WriteSingle(0, 0x1F18, new short[] { 0, 0 });
        }

        /// <summary>
        /// One-key auto gain and the auto-tune wizard's tuning pages (RegulateViewModel): the page
        /// shows the drive's rigidity and tuning mode; Confirm writes the chosen ones to the nibbles
        /// of P2-02, turns off P2-01.0 and goes to step 3; the positioning width goes to P5-00 and
        /// the wizard to step 4.
        /// </summary>
        [Fact]
        public void AutoTune_ConfirmWritesRigidityAndModeAndThePositioningWidth()
        {
            var p = Idle();
            p.WriteSingle(0x0202, (short)0x0201);
            p.WriteSingle(new ServoParaVal("P2-01.0", 1), false);
            var steps = new System.Collections.Generic.List<int>();
            var vm = new RegulateViewModel(i => { steps.Add(i); return true; });
            vm.InitData();
            Assert.Equal((1, 0), (vm.RigidityLevelIndex, vm.TuneModeIndex));

            vm.RigidityLevelIndex = 2;
            vm.TuneModeIndex = 1;
            vm.ParamConfirmCommand.Execute(null);
            Assert.Equal(0x0302, Reg(0x0202));
            Assert.Equal(0, p.ReadParam(new ServoParaVal("P2-01.0")).Value);
            Assert.True(vm.StartBtnEnabled);
            vm.LocationWidth = 9;
            vm.RegulateSetCommand.Execute(null);
            Assert.Equal(9, Reg(0x0500));
            Assert.Equal(new[] { 3, 4 }, steps);
            p.WriteSingle(0x0202, (short)0);
        }

        /// <summary>
        /// Harmonious wizard, inertia page set by hand (InertiaSetViewModel): with P2-17 at 0 the
        /// identification speed is two thirds of the motor's rated 3000 rpm and is written back to
        /// P2-17; the typed inertia ratio goes to P0-07. The message box after it is WPF.
        /// </summary>
        [Fact]
        public void HarmoniousWizard_ManualInertiaWritesSpeedAndInertiaRatio()
        {
            var p = Idle();
            p.WriteSingle(0x0211, (short)0);
            var vm = new InertiaSetViewModel();
            vm.InitInfo(i => true, 2);
            vm.InitData();
            vm.DisposeData();
            Assert.Equal(2000, vm.HighSpeed);
            vm.InertiaIndex = 1;
            vm.UDInertia = 250;
            Assert.ThrowsAny<Exception>(() => Call(vm, "InternalInertia"));
            Assert.Equal(new short[] { 2000, 250 }, new[] { Reg(0x0211), Reg(0x0007) });
            p.WriteParams(new System.Collections.Generic.List<ServoParaVal> { new("P2-17", 500), new("P0-07", 100) });
        }

        /// <summary>
        /// Pole-zero form (PoleZeroViewModel): the filter's gain is 0 dB at DC and tends to
        /// w0·w2/(w1·w3) at high frequency, with the design corners 100, 400, 1000, 2000 Hz:
        /// 20·log10(0.125) = -18.06 dB. The switch writes PE-01.2, Reset writes the design corners
        /// to PE-48..PE-51 (the chart and the box after it are WPF).
        /// </summary>
        [Fact]
        public void PoleZero_GainSwitchAndResetOfTheCorners()
        {
            var p = Idle();
            var vm = PoleZeroViewModel.Instance;
            Assert.ThrowsAny<Exception>(() => vm.RestorationCommand.Execute(null));
            Assert.Equal(new short[] { 100, 400, 1000, 2000 }, p.ReadVals(0x0E30, 4));
            Assert.Equal(0, vm.getAmplitude(0), 9);
            Assert.Equal(-18.06, vm.getAmplitude(1e6), 2);

            vm.EnableState = true;
            vm.OpenCommand.Execute(null);
            Assert.Equal(1, p.ReadParam(new ServoParaVal("PE-01.2")).Value);
            Assert.True(vm.WriteEnabled);
            vm.EnableState = false;
            vm.OpenCommand.Execute(null);
            Assert.Equal(0, p.ReadParam(new ServoParaVal("PE-01.2")).Value);
        }

        /// <summary>
        /// New motor (NewMotorMainViewModel, AddMotorPage1..3): page 1 lists the motor name and
        /// PA-43..PA-56 less PA-55, page 2 the drive's encoder type; page 3 proposes from rated 10 A
        /// and peak 30 A: PA-58 = (int)(10·1.15) = 11, PA-59 = (10 + 30)/2 = 20, PA-61 = 30, and
        /// keeps PA-60 = 300 as 20²·300 > 30²·PA-62 (100); Write sends them.
        /// </summary>
        [Fact]
        public void NewMotor_PagesProposeTheLimitsAndWriteThem()
        {
            var p = Idle();
            p.WriteParams(new System.Collections.Generic.List<ServoParaVal> { new("PA-46", 10), new("PA-47", 30), new("PA-60", 300), new("PA-62", 100) });
            p.WriteSingle(new ServoParaVal("PA-01.0", 1), false);
            var vm = new NewMotorMainViewModel();
            vm.Dispose();
            Assert.Equal(new[] { null, "PA-43", "PA-44" }, vm.ParametersPage1.Take(3).Select(x => x.RealPara?.SerialNumber));
            Assert.Equal(14, vm.ParametersPage1.Count);
            Assert.Equal(1, Convert.ToInt32(vm.EncoderItem?.Value));

            vm.UpdatePage3();
            Assert.Equal(new[] { "11", "20", "300", "30", "100" }, vm.ParametersPage3.Take(5).Select(x => x.RealPara.ShowValue));
            Assert.True(vm.WritePage3());
            Assert.Equal(new short[] { 11, 20, 300, 30, 100 }, p.ReadVals(RealParaItem.SerialNumToModbusAddress("PA-58"), 5));
        }
    }
}
