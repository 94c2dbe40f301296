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
        /// <summary>
        /// The child's file dialogs keep their recently-used list in HOME: its own one here.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> WaveJob(string job)
        {
            return MainFormStartTests.Start(new System.Collections.Generic.Dictionary<string, string>
            {
                { "SERVO_TEST_JOB", job },
                { "SERVO_TEST_VALUE", _run },
                { "SERVO_PORT", _port },
                { "HOME", _run },
                { "LD_PRELOAD", Path.Combine(Dir, "ptyshim.so") }
            });
        }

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
            var shown = WaveJob("capture");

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
            // tab 2: speed feedback in rpm (the drive's value times max speed 6000 x 1.1) and the
            // virtual acceleration channel, its central difference per ms at 1000 Hz
            var feedback = Curve(shown["virtual"], "速度反馈");
            var acceleration = Curve(shown["virtual"], "加速度（虚拟通道RPM/ms）");
            Assert.Equal(300 * 6000 * 1.1, feedback.Max(), 1);
            Assert.Equal(1000, acceleration.Length);
            Assert.Equal((feedback[124] - feedback[122]) / 2, acceleration[123], 2);
            // the virtual channel is offered once while its source channel is configured
            Assert.Equal("1", shown["accelerationItems"]);
            // a setup saved under a name restores the channels when chosen again
            Assert.Equal("速度指令|电流反馈|不采样|不采样|速度反馈|加速度（虚拟通道RPM/ms）", shown["setup"]);
            // cursors at two sample numbers x (drawn at x on the text axis: sample x-1) and the difference
            var cursors = shown["cursors"].Split('|').Select(r => r.Split(';')).ToArray();
            Assert.Equal(new[] { "光标1", "光标2", "差值" }, cursors.Select(r => r[0]));
            int x1 = int.Parse(cursors[0][1]), x2 = int.Parse(cursors[1][1]);
            Assert.Equal(new[] { current[x1 - 1], current[x2 - 1], current[x2 - 1] - current[x1 - 1] }, cursors.Select(r => double.Parse(r[2])));
            // the CSV of the shown tab: count, time at 1000 Hz and one column per channel
            var csv = File.ReadAllLines(Path.Combine(_run, "capture.csv"));
            Assert.Equal("Count,Time/ms,速度指令,电流反馈", csv[0]);
            Assert.Equal(1001, csv.Length);
            var row = csv[124].Split(',').Select(double.Parse).ToArray();
            Assert.Equal(new[] { 123, 123, speed[123], current[123] }, row, new Near());
            // reopened from the .svm with the drive disconnected
            Assert.Equal("False", shown["online"]);
            Assert.Equal("True", shown["curvesShown"]);
            Assert.Equal(shown["captured"], shown["reopened"]);
            Assert.Equal(shown["virtual"], shown["revirtual"]);
        }

        [Fact]
        public void CaptureWithNoChannelIsRefused()
        {
            var shown = WaveJob("capturenone");

            Assert.Equal("请选择需要监控的通道！", shown["msg"]);
            Assert.Equal("True", shown["start"]);
        }

        private static double[][] Points(string shown, string name)
        {
            return Curve(shown.Replace(',', ';'), name).Select((v, i) => new[] { v, i }).GroupBy(p => (int)p[1] / 2)
                .Select(g => g.Select(p => p[0]).ToArray()).ToArray();
        }

        [Fact]
        public void RealTimeMonitorDrawsLiveValuesAndReplaysItsRsvmRecording()
        {
            var shown = WaveJob("rtmonitor");

            // 100 points/s from the drive's ring buffer of 200 records: one sine period of
            // amplitude 100 every 2 s, drawn at x = seconds, recorded past the 2 s window
            var live = Points(shown["live"], "速度指令");
            Assert.True(live.Length > 210);
            Assert.All(live.Select((p, i) => new { p, i }), v =>
            {
                Assert.Equal(v.i * 0.01, v.p[0], 6);
                Assert.Equal(100 * Math.Sin(2 * Math.PI * v.i / 200), v.p[1], 3);
            });
            Assert.Equal("确认保存录制?\n存储文件成功！", shown["msg"]);
            var file = new Servo.WaveformCurve.RealTimeDataSave();
            file.ReadSampeDates(Path.Combine(_run, "monitor.rsvm"));
            var record = file.saveSampData.Single();
            Assert.Equal(new[] { "1537", "0", "0", "0" }, record.ChannelSet);
            Assert.Equal(100, record.sampFreq);
            Assert.Equal(live.Select(p => p[1]), record.SampData[0], new Near());
            // replayed from the file: the recorded values at 100 points/s from x = 0, inside the
            // chart's visible X range
            var replay = Points(shown["replay"], "速度指令");
            Assert.True(replay.Length >= 100);
            Assert.Equal(live.Take(replay.Length).Select(p => p[0] + "," + p[1]), replay.Select(p => p[0] + "," + p[1]));
            var visible = shown["replayX"].Split(',').Select(double.Parse).ToArray();
            Assert.All(replay, p => Assert.InRange(p[0], visible[0], visible[1]));
        }
    }
}
