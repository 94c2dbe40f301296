using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using ServoView.ViewModel.ProjectViews;
using UninstallHelper;
using Xunit;

namespace Servo.Libs.Tests.Update
{
    [CollectionDefinition("Update", DisableParallelization = true)]
    public class UpdateCollection { }

    /// <summary>
    /// The upgrade page (its update check and download) against the update-server stand-in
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

        /// <summary>
        /// The upgrade page's check, as its constructor starts it (run here on the test's thread).
        /// </summary>
        static UpgradeViewModel Check()
        {
            var vm = (UpgradeViewModel)RuntimeHelpers.GetUninitializedObject(typeof(UpgradeViewModel));
            typeof(UpgradeViewModel).GetMethod("CheckUpgrade", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, null);
            return vm;
        }

        /// <summary>
        /// Upgrade page (UpgradeViewModel), server up: the check shows the newer version and what
        /// changed and offers Update, which lands the package in the install layout UninstallHelper
        /// cleans (the restart question after it is WPF).
        /// </summary>
        [Fact]
        public void UpgradePage_ShowsTheNewerVersionAndUpdateDownloadsIt()
        {
            var port = FreePort();
            Setup(port);
            StartServer(port, "--package", Path.Combine(_install, "package"), "--version", "9.1.0", "--date", "20991231", "--desc", "修正了示波器");

            var vm = Check();
            Assert.Equal("最新版本: 9.1.0", vm.TipText);
            Assert.Equal("更新内容: \n修正了示波器", vm.UpdateText);
            Assert.True(vm.UpdateEnabled);
            Assert.False(vm.IsIndeterminate);

            vm.UpdateCommand.Execute(null);
            var package = Path.Combine(_install, "20991231", "Servo.txt");
            var waited = Stopwatch.StartNew();
            while (!File.Exists(package) && waited.Elapsed < TimeSpan.FromSeconds(60)) Thread.Sleep(50);
            Assert.Equal("new version", File.ReadAllText(package));
            var versions = new SoftWareVersion();
            versions.ReadVersionDate(Path.Combine(_install, "ServoVer", "Version.xml"));
            Assert.Equal("20991231", versions.setupVersion.Single().DateValue);
        }

        /// <summary>
        /// Server down: the page tells the connection failed and offers no update.
        /// </summary>
        [Fact]
        public void UpgradePage_ServerDownTellsTheConnectionFailed()
        {
            Setup(FreePort());

            var vm = Check();
            Assert.Equal("网络连接失败", vm.TipText);
            Assert.False(vm.UpdateEnabled);
        }
    }
}
