using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using Servo.ParameterConfiguration;
using Servo.ServoPara;
using Xunit;

namespace ServoTests
{
    /// <summary>
    /// Quick adjust, gain adjust and mechanical properties, each opened from MainForm's toolbar
    /// (ServoStart.RunAdjustJob in the child) against the drive stand-in.
    /// </summary>
    public sealed partial class DriveJobTests
    {
        /// <summary>
        /// The stand-in with the drive's answers to the tuning commands of F1-07 (0x2107): 3 (tuning
        /// without commands) enters the adjusting mode (0x1F0E) enabled (0x1F00 bit 2); 0x200 (tuning
        /// run) ends with UF-24 (0x1F18) = 9 and the gain P1-00 it found; 0xA00 (stop) leaves it.
        /// </summary>
        private void StartTuningDrive(params string[] reactions)
        {
            var driveTxt = Path.Combine(_run, "drive.txt");
            var dir = new DirectoryInfo(Dir);
            while (!File.Exists(Path.Combine(dir.FullName, "Servo.sln"))) dir = dir.Parent;
            File.WriteAllLines(driveTxt, File.ReadAllLines(Path.Combine(dir.FullName, "stubs", "ServoDrive", "drive.txt")).Concat(reactions));
            Drive("stop");
            Drive("start", driveTxt);
        }

        [Fact]
        public void QuickAdjustIdentifiesInertiaWithinTheJoggedTravel()
        {
            // jog mode F1-00 (0x2100) and travel commands F1-08 (0x2108) switch the manual adjust
            // mode (0x1F0E); 0x200 returns to the safe position (positioning done, 0x1F00 bit 9);
            // F1-07 = 1 enters identification enabled, 0x300 runs it to state 5 (0x1F1A) with inertia P0-07
            StartTuningDrive("0x2100 = 1 -> 0x1F0E = 1", "0x2100 = 0 -> 0x1F0E = 0",
                "0x2108 = 1 -> 0x1F0E = 1", "0x2108 = 0x200 -> 0x1F00 = 0x200",
                "0x2108 = 0xA00 -> 0x1F0E = 0", "0x2108 = 0xA00 -> 0x1F00 = 0", "0x2108 = 0xA00 -> 0x1F0A = 2",
                "0x2107 = 1 -> 0x1F0E = 1", "0x2107 = 1 -> 0x1F00 = 4",
                "0x2107 = 0x300 -> 0x1F1A = 5", "0x2107 = 0x300 -> 0x0007 = 321",
                "0x2107 = 0xA00 -> 0x1F0E = 0", "0x2107 = 0xA00 -> 0x1F00 = 0", "0x2107 = 0xA00 -> 0x1F1A = 0", "0x2107 = 0xA00 -> 0x1F0A = 2");

            var shown = Job("quickadjust");

            Assert.Equal("行程配置完成！\n成功回归安全位置！\n惯量辨识成功!", shown["msg"]);
            // safe return: 5 % of the 10000-pulse travel times the gear ratio 2^26 / 2^17, forward
            Assert.Equal("E800|3|1", shown["return"]);
            // identification travel -(10000 * 0.9 * 512) at F1-09/F1-10 and its size at 0x257;
            // P2-15 0.07 turns, P2-18 initial inertia 300
            Assert.Equal("B000|FFB9|5000|46|7|12C", shown["limits"]);
            // the identified inertia, read back into the project
            Assert.Equal("321", shown["P0-07"]);
        }

        [Fact]
        public void QuickAdjustShowsAStoredTravelAboveThirtyTwoTurns()
        {
            var shown = Job("strokemax");

            Assert.Equal("40", shown["turns"]);
        }

        [Fact]
        public void TuningModeIsWrittenWhenTheDriveDoesNotReportServoOn()
        {
            var shown = Job("tuningmode");

            // forward travel not smaller than reverse: 0x300
            Assert.Equal("300", shown["mode"]);
        }

        [Fact]
        public void MechanicalPropertiesMeasureTheResonanceAndRoundTripItThroughSvp()
        {
            var shown = Job("mechanical");

            Assert.False(shown.ContainsKey("msg"), shown.ContainsKey("msg") ? shown["msg"] : "");
            // chirp set-up: PB-00, PB-06 speed, P8-17 interval 9, P8-23, PB-08..PB-11 start / stop
            // frequency, amplitude, time (4096 points at 4 kHz), F1-14 mode speed -> speed, F1-05 on
            Assert.Equal("7|3|9|100|10|2000|100|1024|5|1", shown["chirp"]);
            // the Bode gain over 2048 FFT bins peaks at the 200 Hz resonance of the feedback
            var peak = shown["peak"].Split('|');
            Assert.InRange(int.Parse(peak[0]), 195, 205);
            Assert.Equal("2048", peak[1]);
            Assert.Equal("True", shown["saved"]);
            Assert.Equal(shown["peak"], shown["reopened"]);
        }

        [Fact]
        public void GainAdjustWritesTuningSettingsAndReadsTunedGains()
        {
            StartTuningDrive("0x2107 = 3 -> 0x1F0E = 1", "0x2107 = 3 -> 0x1F00 = 4",
                "0x2107 = 0x200 -> 0x1F18 = 9", "0x2107 = 0x200 -> 0x0100 = 77",
                "0x2107 = 0xA00 -> 0x1F0E = 0", "0x2107 = 0xA00 -> 0x1F00 = 0");

            var shown = Job("autotune");

            Assert.False(shown.ContainsKey("timeout"), shown["msg"]);
            Assert.EndsWith("自整定成功", shown["msg"]);
            // P2-15 travel 2.00 turns, P0-07 inertia 500, P2-02 rigidity 2 / mode 3, F1-07 stopped
            Assert.Equal("C8|1F4|203|A00", shown["tuned"]);
            // the gain the drive found, read back into the project after the run
            Assert.Equal("77", shown["P1-00"]);
        }

        [Fact]
        public void OldGainAdjustInertiaIdentificationShowsTheIdentifiedInertia()
        {
            StartTuningDrive("0x1207 = 0x3600", "0x2107 = 1 -> 0x1F0E = 1", "0x2105 = 1 -> 0x1F00 = 4",
                "0x2107 = 0x300 -> 0x1F1A = 5", "0x2107 = 0x300 -> 0x0007 = 321",
                "0x2107 = 0xA00 -> 0x1F0E = 0", "0x2105 = 0 -> 0x1F00 = 0");

            var shown = Job("oldinertia");

            Assert.StartsWith("惯量辨识成功!", shown["msg"]);
            Assert.Equal("321", shown["P0-07"]);
        }

        [Fact]
        public void OldGainAdjustBelow360AIdentifiesThenTunesAndReadsTunedGains()
        {
            // firmware 3600: F1-07 = 2 enters the adjusting mode; the run (0x300) identifies the
            // inertia (0x1F1A = 5) and reaches stage 8 (UF-24); 0xC00 finishes the tuning (9) with P1-00
            StartTuningDrive("0x1207 = 0x3600", "0x2107 = 2 -> 0x1F0E = 1", "0x2105 = 1 -> 0x1F00 = 4",
                "0x2107 = 0x300 -> 0x1F1A = 5", "0x2107 = 0x300 -> 0x1F18 = 8",
                "0x2107 = 0xC00 -> 0x1F18 = 9", "0x2107 = 0xC00 -> 0x0100 = 66",
                "0x2107 = 0xA00 -> 0x1F0E = 0", "0x2105 = 0 -> 0x1F00 = 0");

            var shown = Job("oldautotune");

            Assert.False(shown.ContainsKey("timeout"), shown.ContainsKey("msg") ? shown["msg"] : "");
            Assert.Equal("自整定成功", shown["msg"]);
            // P2-02 rigidity 1 / mode 2, P2-18 initial inertia 200, F1-07 back to 0, the gain the drive found
            Assert.Equal("102|C8|0|42", shown["tuned"]);
            Assert.Equal("66", shown["P1-00"]);
        }
    }

    public class AdjustOfflineTests
    {
        [Fact]
        public void GainAdjustOpensOfflineInBrowseMode()
        {
            var file = Path.Combine(Path.GetTempPath(), "servo-test-" + Guid.NewGuid().ToString("N") + ".spro");
            var data = new SaveSevroPgroupData
            {
                SevroSerial = "DS5B-20P4-PTA",
                ServoSerialNum = 51,
                FileVersion = "3710",
                Group = new List<ServoParaVal> { new ServoParaVal("P2-02", 0x0201) }
            };
            Assert.True(XMLFile.WriteZip(data, file, "PGroupData.xml"));
            try
            {
                var shown = MainFormStartTests.Start(new Dictionary<string, string> { { "SERVO_TEST_JOB", "autotune-offline" } }, file);

                // no drive is asked (no timeout) and closing leaves no error
                Assert.False(shown.ContainsKey("msg"), shown.ContainsKey("msg") ? shown["msg"] : "");
                Assert.Equal("True", shown["autotuneShown"]);
                // the tuning status and related parameters of NewStatusRegister.xml
                Assert.Equal("整定状态", shown["status"]);
                Assert.Equal("P0-04|P0-07|P1-00|P1-01|P1-02|P2-47|P2-60|P2-68|P2-69|P2-70", shown["related"]);
                // closing disposes the dialog: the next gain adjust builds a new one
                Assert.Equal("True", shown["disposed"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
