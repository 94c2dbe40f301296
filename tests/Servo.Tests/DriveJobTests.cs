using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ServoTests
{
    /// <summary>
    /// The online jobs of the program, each done through MainForm's own handlers in a child
    /// process (ServoStart, SERVO_TEST_JOB) against the drive stand-in (stubs/drive.sh), which
    /// every test starts on its own link and stops. The child gets the pty shim
    /// (stubs/PtyShim, built beside the tests) as LD_PRELOAD: Mono cannot open a pty as a serial
    /// port without it.
    /// </summary>
    public sealed partial class DriveJobTests : IDisposable
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string _run = Path.Combine(Path.GetTempPath(), "servo-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _port;

        public DriveJobTests()
        {
            _port = Path.Combine(_run, "ttyUSB-servo");
            Directory.CreateDirectory(_run);
            Assert.Equal(_port, Drive("start").Trim());
        }

        public void Dispose()
        {
            Drive("stop");
            Directory.Delete(_run, true);
        }

        private string Drive(string command, string driveTxt = null)
        {
            return Drive(command, _port, _run, driveTxt);
        }

        /// <summary>
        /// Runs stubs/drive.sh start|stop for a stand-in linked at port, its pid files in run,
        /// seeded from driveTxt when given; returns what the script prints (the port on start).
        /// </summary>
        internal static string Drive(string command, string port, string run, string driveTxt)
        {
            var dir = new DirectoryInfo(Dir);
            while (!File.Exists(Path.Combine(dir.FullName, "Servo.sln"))) dir = dir.Parent;
            var psi = new ProcessStartInfo("/bin/sh", "\"" + Path.Combine(dir.FullName, "stubs", "drive.sh") + "\" " + command)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            psi.EnvironmentVariables["SERVO_PORT"] = port;
            psi.EnvironmentVariables["SERVO_RUN"] = run;
            if (driveTxt != null) psi.EnvironmentVariables["SERVO_DRIVE_TXT"] = driveTxt;
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        private Dictionary<string, string> Job(string job, string value = "")
        {
            return MainFormStartTests.Start(new Dictionary<string, string>
            {
                { "SERVO_TEST_JOB", job },
                { "SERVO_TEST_VALUE", value },
                { "SERVO_PORT", _port },
                { "LD_PRELOAD", Path.Combine(Dir, "ptyshim.so") }
            });
        }

        [Fact]
        public void ConnectReadsIdentityAndAllParametersThenDisconnects()
        {
            // P0-34～P0-35 (encoder absolute position, binary halves): low word 0x8000, high word 1
            StartTuningDrive("0x0022 = 0x8000", "0x0023 = 1");

            var shown = Job("connect");

            Assert.False(shown.ContainsKey("msg"), shown.ContainsKey("msg") ? shown["msg"] : "");
            Assert.Equal("通信状态：在线", shown["toolStripStatusLabel1"]);
            Assert.Equal("驱动器型号：DS5B-20P4-PTA ", shown["toolStripStatusLabel3"]);
            Assert.Equal("版本：3710", shown["toolStripStatusLabel5"]);
            Assert.Equal("ParameterForm", shown["documents"]);
            Assert.Equal("参数总览|功能分组|增益调整", shown["groups"]);
            // the gain adjustment group of the library's group files, with the drive's values
            Assert.StartsWith("P0-04:12|P0-07:100|P1-00:40|", shown["lastgroup"]);
            Assert.Equal(19, shown["lastgroup"].Split('|').Length);
            Assert.Equal("119", shown["ucount"]);
            // library defaults the stand-in was seeded with, as the parameter form shows them
            Assert.Equal("2209", shown["P7-11"]);
            Assert.Equal("2-软件使能", shown["P0-03"]);
            Assert.Equal("18000", shown["P0-34"]);
            // the motor's P1-51 default, from the word at 0x1325
            Assert.Equal("2", shown["P1-51"]);
            Assert.Equal("通信状态：离线|False", shown["after"]);
        }

        [Fact]
        public void ParameterEditedInFormIsWrittenAndReadsBack()
        {
            var shown = Job("write", "4321");

            // the modified view, and the not-default view (default: the motor's max speed)
            Assert.Equal("P3-14:4321:6000", shown["modified"]);
            Assert.Contains("P3-14:4321:6000", shown["notdefault"].Split('|'));
            // after the form's read-back: the project, the grid and the drive's register
            Assert.Equal("4321|4321|4321", shown["read"]);
            // write all puts the form's value back after the drive's register was changed
            Assert.Equal("4321", shown["writeall"]);
        }

        [Fact]
        public void StatusBarDoubleClickTogglesSoftEnable()
        {
            var shown = Job("enable");

            Assert.Equal("1|Green", shown["enable0"]);
            Assert.Equal("0|Control", shown["enable1"]);
        }

        [Fact]
        public void StatusPollShowsStateFromStatusWords()
        {
            // 0x1F00, 0x1F0A, 0x1100, 0x1101: RSE bit alone; a fault (bit 4) with error sub-state and
            // error code 2; none, sub-state bb
            var shown = Job("status", "40,0,0,0;10,6,2002,0;0,2,0,0");

            Assert.Equal("伺服需要重新上电|Red|False", shown["status0"]);
            Assert.Equal("E-002：过流|Red|True", shown["status1"]);
            Assert.Equal("伺服处于bb状态|Green|False", shown["status2"]);
        }

        [Fact]
        public void ConnectToDriveThatDoesNotAnswerShowsTimeoutAndStaysOffline()
        {
            // the drive answers station 2 only; the program asks station 1
            var driveTxt = Path.Combine(_run, "drive.txt");
            File.WriteAllText(driveTxt, "0x070A = 2\n");
            Drive("stop");
            Drive("start", driveTxt);

            var shown = Job("connect");

            Assert.Equal("通讯超时。", shown["msg"]);
            Assert.Equal("False", shown["connected"]);
            Assert.Equal("通信状态：离线", shown["toolStripStatusLabel1"]);
        }

        [Fact]
        public void ConnectWithNoDriveShowsTheFailureInTheDialogWhichStaysUsableAndExitEnds()
        {
            Drive("stop");

            var shown = Job("noconnect");

            // Enter (Connect) twice in the dialog, each failure shown by it; Escape (Cancel); File > Exit
            Assert.Equal("No such file or directory\nNo such file or directory\n确定关闭软件？", shown["msg"]);
            Assert.Equal("False", shown["connected"]);
            Assert.Equal("exit", shown["end"]);
        }
    }
}
