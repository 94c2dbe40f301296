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
        public void GainAdjustWritesTuningSettingsAndReadsTunedGains()
        {
            StartTuningDrive("0x2107 = 3 -> 0x1F0E = 1", "0x2107 = 3 -> 0x1F00 = 4",
                "0x2107 = 0x200 -> 0x1F18 = 9", "0x2107 = 0x200 -> 0x0100 = 77",
                "0x2107 = 0xA00 -> 0x1F0E = 0", "0x2107 = 0xA00 -> 0x1F00 = 0");

            var shown = Job("autotune");

            Assert.False(shown.ContainsKey("timeout"), shown.ContainsKey("msg") ? shown["msg"] : "");
            Assert.Equal("", shown["tuned"]);
            Assert.Equal("77", shown["P1-00"]);
            Assert.Equal("", shown["msg"]);
        }
    }

    public class AdjustOfflineTests
    {
        [Fact]
        public void GainAdjustOffline()
        {
            var file = Path.Combine(Path.GetTempPath(), "servo-test-" + Guid.NewGuid().ToString("N") + ".spro");
            var data = new SaveSevroPgroupData
            {
                SevroSerial = "DS5B-20P4-PTA",
                ServoSerialNum = 51,
                FileVersion = "3710",
                Group = new List<ServoParaVal> { new ServoParaVal("P2-02", 0x0201) }
            };
            Assert.True(XMLFile.WriteZip(data, file, "PGroupData.xml")); File.Copy(file, "/tmp/adj.spro", true);
            try
            {
                var shown = MainFormStartTests.Start(new Dictionary<string, string> { { "SERVO_TEST_JOB", "autotune-offline" } }, file);
                foreach (var kv in shown) Console.Error.WriteLine(kv.Key + "=" + kv.Value);
                Assert.Equal("True", shown["autotuneShown"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
