using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;
using Conn;
using Conn.Config;
using Servo.BaseTool.Enum;
using Xunit;

namespace Servo.Libs.Tests.Drive
{
    /// <summary>
    /// Runs stubs/drive.sh for a stand-in linked at a port of its own, its pid files in a run folder.
    /// </summary>
    public static class DriveScript
    {
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Servo.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Runs "start" or "stop"; returns what the script prints (the port on start). A drive.txt
        /// and AllPara.xml of the test's own make another drive.
        /// </summary>
        public static string Run(string command, string port, string run, string driveTxt = null, string allPara = null)
        {
            var psi = new ProcessStartInfo("/bin/sh", $"\"{Path.Combine(Root, "stubs", "drive.sh")}\" {command}")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            psi.Environment["SERVO_PORT"] = port;
            psi.Environment["SERVO_RUN"] = run;
            if (driveTxt != null) psi.Environment["SERVO_DRIVE_TXT"] = driveTxt;
            if (allPara != null) psi.Environment["SERVO_ALLPARA"] = allPara;
            using var p = Process.Start(psi);
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }
    }

    /// <summary>
    /// Starts the drive stand-in (stubs/drive.sh) on its own pty link and connects to it once for
    /// the tests of this class.
    /// </summary>
    public sealed class DriveFixture : IDisposable
    {
        public readonly string Root = DriveScript.Root;
        public readonly string Port;
        public readonly ConnManager Conn = new ConnManager();
        readonly string _run;

        public DriveFixture()
        {
            _run = Path.Combine(Path.GetTempPath(), "servodrive-test-" + Environment.ProcessId);
            Port = Path.Combine(_run, "ttyUSB-drive");
            Directory.CreateDirectory(_run);
            Assert.Equal(Port, DriveScript.Run("start", Port, _run));
            Conn.ConnectionConfig = new SerialPortConfig
            {
                PortName = Port,
                BaudRate = 115200,
                Parity = Parity.None, // a pty holds no parity
                StopBits = StopBits.Two,
                ReadTimeout = 500,
                WriteTimeout = 500,
                StationNo = { 1 },
            };
            Assert.True(Conn.Connect());
        }

        public void Dispose()
        {
            // SerialConnect.Disconnect clears RTS, which a pty does not have (IOException on Linux).
            try { Conn.DisConnect(); } catch (IOException) { }
            DriveScript.Run("stop", Port, _run);
            Directory.Delete(_run, true);
        }
    }

    public class SerialDriveTests : IClassFixture<DriveFixture>
    {
        readonly DriveFixture _drive;
        readonly ConnManager _conn;

        public SerialDriveTests(DriveFixture drive)
        {
            _drive = drive;
            _conn = drive.Conn;
        }

        [Fact]
        public void WriteThenRead_ReturnsTheWrittenParameter()
        {
            // P1-00 (0x0100) starts at the library default 40.
            var p100 = new short[1];
            Assert.Equal(ErrorCode.Success, _conn.ReadWords(0, 0x0100, p100));
            Assert.Equal(40, p100[0]);
            try
            {
                Assert.Equal(ErrorCode.Success, _conn.Write(0, 0x0100, new short[] { 321 }));
                Assert.Equal(ErrorCode.Success, _conn.ReadWords(0, 0x0100, p100));
                Assert.Equal(321, p100[0]);
            }
            finally
            {
                _conn.Write(0, 0x0100, new short[] { 40 });
            }
        }

        [Fact]
        public void WriteStation_FollowsTheDriveToItsNewStation()
        {
            // Writing P7-10 (0x070A) moves the drive to station 2; 005 maps axis 0 there too.
            Assert.Equal(ErrorCode.Success, _conn.Write(0, 0x070A, new short[] { 2 }));
            var station = new short[1];
            Assert.Equal(ErrorCode.Success, _conn.ReadWords(0, 0x070A, station));
            Assert.Equal(2, station[0]);
            Assert.Equal(ErrorCode.Success, _conn.Write(0, 0x070A, new short[] { 1 }));
        }
    }
}
