using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Servo.BaseTool;
using Servo.Libs.Tests.Drive;
using Servo.Libs.Tests.Projects;
using Servo.Project.Utility;
using Servo.ViewModel.ParamConfig;
using ServoView;
using ServoView.ViewModel.ParamConfig;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The WPF pages that read and write bit-field parameters ("PA-02.1", "P5-35.0～1") by name,
    /// against the drive stand-in: each field lands in its word, the word's other digits kept. The
    /// view models hang handlers on the static events, which JobsTests puts back after each test.
    /// </summary>
    public sealed partial class JobsTests
    {
        /// <summary>
        /// Motor identification, second page (IdentifyPage2 over IdentifyConfigViewModel) on a linear
        /// drive: no encoder read, ABZ picked, the page's rows built from the drive, PA-02.1, PA-04
        /// and PA-02.2 entered; Write sends the rows and the encoder type (its success box is WPF).
        /// </summary>
        [Fact]
        public void IdentifyPage2_LinearDriveWritesItsRowsAndTheEncoderType()
        {
            var run = Path.Combine(Path.GetTempPath(), "servodrive-linear-" + Environment.ProcessId);
            var port = ProjectDrive.StartLinear(run);
            try
            {
                var p = _drive.Online(port);
                Assert.Equal("DL6-20P4-PTA", p.DeviceInfo.Servotype);
                p.WriteSingle(0x0A01, (short)0x0020);
                p.WriteSingle(0x0A02, (short)0x0103);
                var vm = new IdentifyConfigViewModel();
                vm.InitValues();
                Assert.Equal(0, (int)vm.EncoderItem.Value);
                vm.EncoderItem = vm.EncoderTypes[1];
                ShowMotorInfo Row(string sn) => vm.ParametersPage2.Concat(vm.ShowPA05To10).First(x => x.RealPara.SerialNumber == sn);
                Row("PA-02.1").ShowValue = "3";
                Row("PA-04").ShowValue = "250";
                Row("PA-02.2").ShowValue = "2";
                Assert.ThrowsAny<Exception>(() => vm.WriteCommand.Execute(null));
                Assert.Equal(new short[] { 0x0021, 0x0233 }, p.ReadVals(0x0A01, 2));
                Assert.Equal(250, p.ReadVals(0x0A04, 1)[0]);
            }
            finally
            {
                ProjectManager.Instance.DisConnectCurrent();
                DriveScript.Run("stop", port, run);
                Directory.Delete(run, true);
            }
        }

        /// <summary>
        /// Fast control, speed mode (FastControlViewModel): P2-04.2 entered and Write; its success
        /// box is WPF, so Write's read-back after it is done here on the page's own rows: every row
        /// keeps a value; P2-04.3 entered and a second Write: both digits on the drive, the others kept.
        /// </summary>
        [Fact]
        public void FastControl_WriteReadBackAndWriteAgain()
        {
            var p = Online();
            p.WriteSingle(0x0204, (short)0x1234);
            var vm = new FastControlViewModel();
            vm.InitDatas();
            vm.CheckSpeed = true;
            RealParaItem Row(string sn) => vm.Parameters.First(x => x.SerialNumber == sn);
            Row("P2-04.2").ShowValue = "3";
            Assert.ThrowsAny<Exception>(() => vm.WriteCommand.Execute(null));
            var speeds = (List<RealParaItem>)typeof(FastControlViewModel).GetField("_speedItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);
            p.ReadParams(ref speeds, false);
            Assert.All(new[] { "P1-26.0", "P2-04.2", "P2-04.3" }, x => Assert.Single(Row(x).Shorts));
            Assert.Equal("3", Row("P2-04.2").ShowValue);
            Row("P2-04.3").ShowValue = "2";
            Assert.ThrowsAny<Exception>(() => vm.WriteCommand.Execute(null));
            Assert.Equal(0x2334, p.ReadVals(0x0204, 1)[0]);
        }

        /// <summary>
        /// Motor information page (MotorInfoViewModel): the drive's motor parameters with their
        /// values; values entered and kept as a motor (the shown rows, as Save keeps them); Write
        /// puts the motor on the drive, the encoder type and motor setting in their digits of PA-01
        /// and PA-02, and the page shows the drive's values again. Selecting the motor shows its
        /// values (a current stored in mA in Arms, the unit column's unit) and leaves no edit pending.
        /// </summary>
        [Fact]
        public void MotorInfo_WritesAStoredMotorAndShowsTheDrivesValues()
        {
            var p = Online();
            p.WriteSingle(0x0A01, (short)0x0020);
            p.WriteSingle(0x0A02, (short)0x0103);
            p.WriteSingle(0x0A38, (short)13);
            var vm = new MotorInfoViewModel();
            vm.Init();
            ShowMotorInfo Row(string sn) => vm.Parameters.First(x => x.RealPara.SerialNumber == sn);
            Assert.Equal(new[] { "0", "0", "13" }, new[] { "PA-01.0", "PA-02.1", "PA-56" }.Select(x => Row(x).ShowValue));
            Row("PA-01.0").ShowValue = "1";
            Row("PA-02.1").ShowValue = "2";
            Row("PA-46").ShowValue = "280";
            var motor = new NewMotorInfo { Name = "M1", Page1 = vm.Parameters.Select(x => ShowMotorInfo.GetParaItem(x.RealPara)).ToList() };
            motor.Page1.First(x => x.SerialNumber == "PA-05").SetShorts(new short[] { 1500 });
            motor.Page1.First(x => x.SerialNumber == "PA-05").Unit = "mA";
            ((List<NewMotorInfo>)typeof(MotorInfoViewModel).GetField("_motors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm)).Add(motor);
            vm.Init();
            Assert.False(p.CheckCurrentModified());
            vm.SelectedMotor = "M1";
            Assert.Equal(new[] { "1", "2", "280", "1.5" }, new[] { "PA-01.0", "PA-02.1", "PA-46", "PA-05" }.Select(x => Row(x).ShowValue));
            Assert.Equal("Arms", Row("PA-05").Unit);
            Assert.False(p.CheckCurrentModified());
            vm.WriteCommand.Execute(null);
            Assert.Equal(new short[] { 0x0021, 0x0123 }, p.ReadVals(0x0A01, 2));
            Assert.Equal(280, p.ReadVals(0x0A2E, 1)[0]);
            Assert.Equal(new[] { "1", "2", "280" }, new[] { "PA-01.0", "PA-02.1", "PA-46" }.Select(x => Row(x).ShowValue));
        }

        /// <summary>
        /// Thermal protection page (ThermalProtectionConfig over NewMotorMainViewModel): its rows
        /// PA-58..PA-62 and the smoothing digit P0-69.1 read from the drive, values entered, Write.
        /// </summary>
        [Fact]
        public void ThermalProtection_WritesItsRowsAndTheSmoothingDigit()
        {
            var p = Online();
            p.WriteSingle(0x0045, (short)0x0001);
            var vm = new NewMotorMainViewModel();
            vm.ReadAllPage3();
            var rows = vm.ParametersPage3;
            Assert.Equal(new[] { "PA-58", "PA-59", "PA-60", "PA-61", "PA-62", "P0-69.1" }, rows.Select(x => x.RealPara.SerialNumber));
            var entered = new[] { "100", "200", "5000", "300", "1000", "1" };
            for (var i = 0; i < rows.Count; i++) rows[i].ShowValue = entered[i];
            Assert.True(vm.WritePage3());
            Assert.Equal(new short[] { 100, 200, 5000, 300, 1000 }, p.ReadVals(0x0A3A, 5));
            Assert.Equal(0x0011, p.ReadVals(0x0045, 1)[0]);
        }
    }
}
