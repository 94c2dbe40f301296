using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using UninstallHelper;
using Xunit;

namespace Servo.Libs.Tests.Update
{
    [CollectionDefinition("Update", DisableParallelization = true)]
    public class UpdateCollection { }

    /// <summary>
    /// AutoUpdate (the WPF program's update check and download) against the update-server stand-in
    /// (stubs/UpdateServer) on a free loopback port, named by updateurl of a setup.ini in a scratch
    /// install folder. ConstValue.SetupIniFile points there while they run, so they run alone.
    /// </summary>
    [Collection("Update")]
    public sealed class AutoUpdateTests : IDisposable
    {
        readonly string _install = Path.Combine(Path.GetTempPath(), "servo-update-" + Guid.NewGuid().ToString("N"));
        readonly string _setupIni = ConstValue.SetupIniFile;
        Process _server;

        public AutoUpdateTests()
        {
            Directory.CreateDirectory(Path.Combine(_install, "package"));
            File.WriteAllText(Path.Combine(_install, "package", "Servo.txt"), "new version");
        }

        public void Dispose()
        {
            ConstValue.SetupIniFile = _setupIni;
            if (_server != null && !_server.HasExited) _server.Kill();
            Directory.Delete(_install, true);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// setup.ini of the scratch install folder: the tests' own, with updateurl on the given port.
        /// </summary>
        void Setup(int port)
        {
            var ini = Path.Combine(_install, "setup.ini");
            File.WriteAllLines(ini, File.ReadAllLines(_setupIni).Select(l => l.StartsWith("updateurl=") ? "updateurl=http://127.0.0.1:" + port + "/" : l));
            ConstValue.SetupIniFile = ini;
        }

        void StartServer(int port, params string[] args)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Servo.sln"))) dir = dir.Parent;
            var project = Path.Combine(dir.FullName, "stubs", "UpdateServer");
            var dll = Path.Combine(project, "bin", "Debug", "net10.0", "UpdateServer.dll");
            if (!File.Exists(dll)) Process.Start("dotnet", $"build -nologo -v q \"{project}\"").WaitForExit();
            var psi = new ProcessStartInfo("dotnet", $"\"{dll}\" {port} " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = _install,
            };
            _server = Process.Start(psi);
            Assert.StartsWith("listening", _server.StandardOutput.ReadLine());
        }

        [Fact]
        public void CheckFindsNewerVersionAndDownloadLandsInInstallLayout()
        {
            var port = FreePort();
            Setup(port);
            StartServer(port, "--package", Path.Combine(_install, "package"), "--version", "9.1.0", "--date", "20991231", "--desc", "修正了示波器");

            var model = AutoUpdate.CheckMain();

            Assert.Equal("", AutoUpdate.LastError);
            Assert.Equal("9.1.0", model.version);
            Assert.Equal("修正了示波器", model.desc);
            AutoUpdate.DownloadMain(model);
            Assert.Equal("", AutoUpdate.LastError);
            // the folder UninstallHelper removes: the DateValue ServoVer/Version.xml lists
            var versions = new SoftWareVersion();
            versions.ReadVersionDate(Path.Combine(_install, "ServoVer", "Version.xml"));
            Assert.Equal("new version", File.ReadAllText(Path.Combine(_install, versions.setupVersion.Single().DateValue, "Servo.txt")));
        }

        [Fact]
        public void ServerDownEndsInLastError()
        {
            Setup(FreePort());

            Assert.Null(AutoUpdate.CheckMain());
            Assert.NotEqual("", AutoUpdate.LastError);
            AutoUpdate.DownloadMain(new DownloadModel { version = "9.1.0", file = "20991231" });
            Assert.NotEqual("", AutoUpdate.LastError);
        }
    }
}
