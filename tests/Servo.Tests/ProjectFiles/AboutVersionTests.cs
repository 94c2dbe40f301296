using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace ServoTests.ProjectFiles
{
    /// <summary>
    /// Help / About: the version the program shows comes from ../setup.ini [AboutForm] when its
    /// flag is 1, else from the program's built-in stamp. The program (ServoStart) runs from a copy
    /// of the test output with its own ../setup.ini.
    /// </summary>
    public sealed class AboutVersionTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "servo-about-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private string ShownVersion(string flag)
        {
            var src = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            var bin = Path.Combine(_root, "net48");
            foreach (var file in Directory.GetFiles(src, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/Log/")))
            {
                var to = Path.Combine(bin, file.Substring(src.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            File.WriteAllText(Path.Combine(_root, "setup.ini"), "[General]\nlanguage=zh\n[AboutForm]\nflag=" + flag + "\nver=2.3.4\ndate=2026-01-02\n");
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Servo.Tests.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = bin
            };
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                var line = output.Split('\n').FirstOrDefault(l => l.StartsWith("toolStripStatusLabel7="));
                Assert.True(line != null, output);
                return line.Substring(line.IndexOf('=') + 1).TrimEnd('\r');
            }
        }

        [Fact]
        public void VersionFromSetupIniWhenFlaggedElseBuiltInStamp()
        {
            Assert.Equal("v2.3.4  2026-01-02", ShownVersion("1"));
            Directory.Delete(_root, true);
            Assert.Equal("v1.0.9442.19262  2025-11-07", ShownVersion("0"));
        }
    }
}
