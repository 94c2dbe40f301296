using System.Collections.Generic;
using System.Linq;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using Servo.Libs.Tests.Projects;
using Servo.Project.Common;
using Servo.Project.Utility;
using ServoView;
using ServoView.ViewModel.HarmoniousConfig;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// Harmonious jobs below their view models, against the drive stand-in.
    /// </summary>
    [Collection("ProjectManager")]
    public partial class TuningJobTests
    {
        readonly ProjectDrive _drive;

        public TuningJobTests(ProjectDrive drive)
        {
            _drive = drive;
            _drive.Reset();
        }

        Servo.Project.Project Connect() => _drive.Online();

        /// <summary>
        /// MachineDetermineViewModel Enable then Run (speed loop, channels 1595/1576): sweep setup,
        /// capture, read of the drive's sample buffer and the FFT of the pair.
        /// </summary>
        [Fact]
        public void MachineDetermine_SweepReadsTheCaptureAndMakesTheCurve()
        {
            var p = Connect();
            // The window clears P8-00..15: in a sweep the drive samples the pair of the loop itself.
            p.WriteParams(new List<ServoParaVal> { new("P8-00", 0), new("P8-01", 0), new("P8-18", 256) }, true);
            var config = new MechanicalProConfig { TotalTime = 500, Mode = 5 };
            config.SamplingData.SampleChannel = new List<short> { 1595, 1576 };
            config.ClearData();

            config.PbChirpSinnalConfig();
            config.InitAndEnable();
            config.StartSweepFreq((byte)p.CurrentAxis, config.SamplingData, true, null);
            config.DataProcess(true);

            var d = config.SamplingData;
            Assert.Equal(256, d.Dada_Refer1.Count);
            Assert.Equal(256, d.Dada_Refer2.Count);
            // The stand-in's channel 2 is the sine of channel 1 at twice the amplitude.
            Assert.Equal(2, d.Dada_Refer2.Max() / d.Dada_Refer1.Max(), 2);
            Assert.Equal(2, d.DataSampled.Count);
            Assert.NotEmpty(d.Frequence);
            Assert.Equal(new short[] { 7, 0 }, p.ReadVals(0x210E, 1).Concat(p.ReadVals(0x0B00, 1)));

            // Saved as .svp (SaveFile), the capture opens again (MainWindowModel.OpenFile).
            var svp = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"mech-{System.Environment.ProcessId}.svp");
            XmlHelper.WriteXml(d, svp);
            var back = XmlHelper.LoadXml<SampData>(svp);
            System.IO.File.Delete(svp);
            Assert.False(back.IsDataZone());
            Assert.Equal(d.DataSampled[1], back.DataSampled[1]);

            ProjectManager.Instance.DisConnectCurrent();
        }

        /// <summary>
        /// A sample read that fails (the link is down) gives no data, not a buffer of zeros.
        /// </summary>
        [Fact]
        public void SampleRead_FailedReadGivesNoData()
        {
            Connect();
            ProjectManager.Instance.DisConnectCurrent();
            var config = typeof(MechanicalProConfig).Assembly.GetType("ServoView.ViewModel.HarmoniousConfig.SampleConfig");
            var bytes = config.GetField("SampMaxNumber");
            var was = bytes.GetValue(null);
            bytes.SetValue(null, 100);
            Assert.Null(config.GetMethod("ReadData").Invoke(null, new object[] { null }));
            bytes.SetValue(null, was);
        }

        /// <summary>
        /// InertiaSetViewModel.InertiaIdentification with travel set by hand (ScheduleConfig):
        /// the 006 tuning sequence up to the start command. The stand-in does not run the tuning
        /// itself, so the drive's answers (tuning mode entered, servo on) are put in its memory.
        /// </summary>
        [Fact]
        public void InertiaIdentify_ManualTravel_StartsTheTuning()
        {
            var p = Connect();
            var axis = (byte)p.CurrentAxis;
            Assert.True(TuningConfiguration.ServoSelftuningCondition(axis));
            p.WriteParams(new List<ServoParaVal> { new("P2-17", 600), new("P2-18", 30), new("P1-00", 40) });
            TuningConfiguration.configuration_setting_mode(axis, (short)SelfTuningMode.Inertia);
            Assert.Equal(1, p.ReadVals(0x2107, 1)[0]);

            p.WriteSingle(axis, 0x1F0E, (short)1);
            p.WriteSingle(axis, 0x1F00, (short)4);
            Assert.False(TuningConfiguration.ReadStatus(axis));
            Assert.False(TuningConfiguration.SetServoEnable(axis));
            TuningConfiguration.SetSelftuningMode(axis, 20000, -20000, true);

            Assert.Equal(new short[] { 2 }, p.ReadVals(0x210B, 1));
            Assert.Equal(new short[] { 0x300 }, p.ReadVals(0x2107, 1));
            Assert.Equal(new short[] { 600 }, p.ReadVals(0x0211, 1));

            p.WriteSingle(axis, 0x1F00, (short)0);
            // a drive that does not report servo-on does not hold the call for good
            TuningConfiguration.SetSelftuningMode(axis, -20000, 20000, true);
            Assert.Equal(new short[] { 0x200 }, p.ReadVals(0x2107, 1));
            p.WriteSingle(axis, 0x2105, (short)0);
            ProjectManager.Instance.DisConnectCurrent();
        }

    }
}
