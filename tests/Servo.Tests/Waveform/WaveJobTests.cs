using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ServoTests
{
    /// <summary>
    /// Curve capture and real-time monitor, each opened from MainForm's Waveform menu after a
    /// connect to the drive stand-in (ServoStart.RunWaveJob in the child).
    /// </summary>
    public sealed partial class DriveJobTests
    {
        private static double[] Curve(string shown, string name)
        {
            var curve = shown.Split('|').Single(c => c.StartsWith(name + ":"));
            return curve.Substring(name.Length + 1).Split(';').Select(double.Parse).ToArray();
        }

        private sealed class Near : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 0.001;
            public int GetHashCode(double a) => 0;
        }

        [Fact]
        public void CaptureDrawsTheDriveSignalAndSavesSvmThatReopensOffline()
        {
            var shown = Job("capture", _run);

            // the stand-in's channel c is a sine of c+1 periods and amplitude 100*(c+1) over the
            // configured 1000 points
            var speed = Curve(shown["captured"], "速度指令");
            var current = Curve(shown["captured"], "电流反馈");
            Assert.Equal(1000, speed.Length);
            Assert.Equal(1000, current.Length);
            Assert.Equal(100, speed[250], 2);
            Assert.Equal(100 * Math.Sin(2 * Math.PI * 123 / 1000), speed[123], 2);
            Assert.Equal(200, current.Max());
            Assert.All(Enumerable.Range(0, 500), i => Assert.InRange(current[i + 500] - current[i], -1, 1));
            // the CSV of the shown tab: count, time at 1000 Hz and one column per channel
            var csv = File.ReadAllLines(Path.Combine(_run, "capture.csv"));
            Assert.Equal("Count,Time/ms,速度指令,电流反馈", csv[0]);
            Assert.Equal(1001, csv.Length);
            var row = csv[124].Split(',').Select(double.Parse).ToArray();
            Assert.Equal(new[] { 123, 123, speed[123], current[123] }, row, new Near());
            // reopened from the .svm with the drive disconnected
            Assert.Equal("False", shown["online"]);
            Assert.Equal(shown["captured"], shown["reopened"]);
        }
    }
}
