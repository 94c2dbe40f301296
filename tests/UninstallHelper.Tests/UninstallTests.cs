/*
 * Runs the uninstall helper as a separate Mono process in a fresh temp folder, after seeding
 * Version.xml files and sibling folders, and then checks which folders survive. The constructor
 * creates the folder for each test and Dispose deletes it recursively. VersionFile writes one
 * SetUpVersion entry for each DateValue it is given. Run must finish with exit code 0. Has checks
 * whether a folder is still there.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace UninstallHelper.Tests
{
    /// <summary>
    /// Runs UninstallHelper.exe under Mono in a scratch install folder, as the installer does.
    /// </summary>
    public class UninstallTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each test instance gets its own
        /// folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "uninst-" + Guid.NewGuid().ToString("N"));

        public UninstallTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

        private void VersionFile(string folder, params string[] dateValues)
        {
            Directory.CreateDirectory(Path.Combine(dir, folder));
            var soft = new SoftWareVersion();
            foreach (var d in dateValues)
                soft.setupVersion.Add(new SetUpVersion { DateValue = d, Version = "1.0" });
            Login.XMLFile.Write(soft, Path.Combine(dir, folder, "Version.xml"));
        }

        private void Run()
        {
            // The helper is launched from the assembly that defines SoftWareVersion, so the tests
            // run the same exe they compile against.
            string exe = typeof(SoftWareVersion).Assembly.Location;
            // The working directory is the scratch folder. The quotes keep an exe path that
            // contains spaces as a single argument.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = dir, UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                // WaitForExit returns false after 60 seconds, so a hung helper fails the test
                // instead of blocking it.
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }
        }

        private bool Has(string name) => Directory.Exists(Path.Combine(dir, name));

        [Fact]
        public void RemovesListedPackagesEightDigitFoldersAndServoVer()
        {
            VersionFile("CurrentVer", "PkgLocal");
            VersionFile("ServoVer", "PkgCloud");
            // "v20250101x" holds eight consecutive digits but "1234567" holds only seven, and the
            // test expects only the first to be removed.
            foreach (var d in new[] { "PkgLocal", "PkgCloud", "v20250101x", "Keep", "1234567" })
                Directory.CreateDirectory(Path.Combine(dir, d));

            Run();

            // ServoVer/Version.xml takes precedence, so only its package goes by the list.
            Assert.False(Has("PkgCloud"));
            Assert.True(Has("PkgLocal"));
            Assert.False(Has("v20250101x"));
            Assert.False(Has("ServoVer"));
            Assert.True(Has("Keep"));
            Assert.True(Has("1234567"));
            Assert.True(Has("CurrentVer"));
        }

        [Fact]
        public void EmptyDateValueDeletesNothingElse()
        {
            // The empty DateValue comes first, and the test expects it to remove nothing beyond
            // Pkg.
            VersionFile("CurrentVer", "", "Pkg");
            Directory.CreateDirectory(Path.Combine(dir, "Pkg"));
            Directory.CreateDirectory(Path.Combine(dir, "Keep"));
            File.WriteAllText(Path.Combine(dir, "setup.ini"), "x");

            Run();

            Assert.False(Has("Pkg"));
            Assert.True(Has("Keep"));
            Assert.True(Has("CurrentVer"));
            Assert.True(File.Exists(Path.Combine(dir, "setup.ini")));
        }
    }
}
