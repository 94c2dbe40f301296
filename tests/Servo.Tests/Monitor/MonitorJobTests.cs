using Xunit;

namespace ServoTests
{
    /// <summary>
    /// Monitor, alarm and test run: each opened from MainForm's toolbar after a connect to the
    /// drive stand-in (ServoStart.RunMonitorJob in the child).
    /// </summary>
    public sealed partial class DriveJobTests
    {
        [Fact]
        public void MonitorShowsGroupsReadFromTheDrive()
        {
            var shown = Job("monitor");

            Assert.Equal("True", shown["monitorShown"]);
            var u0 = shown["MoniServoU0GroupOutPut"].Split('|');
            Assert.Equal("电机转速;1234;rpm", u0[0]);
            Assert.Equal("母线电压;311;V", u0[7]);
            // rows 6 and 9 and the analog values are scaled
            Assert.Equal("监视6;25.3;1℃", u0[6]);
            Assert.Equal("监视9;1.5;1A", u0[9]);
            Assert.StartsWith("监视19;12.34;V|", shown["MoniAnalogOutPut"]);
            // U0-57～U0-60 read as one 64-bit counter, low word first: 0xFFFF + 1 * 2^16
            Assert.EndsWith("绝对位置;131071;pulse", shown["MoniPulsePulseOutPut"]);
            // P5-20 = 0x0001 assigns SI1 to S-ON, whose state is bit 0 of U0-23
            Assert.StartsWith("SI1;输入端子1功能;S-ON", shown["MonisignalIncomingSignal"]);
            Assert.StartsWith("LightGreen|White|", shown["inputsOn"]);
            // the next tick while connected shows the drive's new speed
            Assert.Equal("-56", shown["refreshed"]);
            // bit 8 of U0-50: an error
            Assert.StartsWith("监视52;1;出现错误", shown["MoniAlarmInfo"]);
        }

        [Fact]
        public void AlarmFormShowsCodesReadFromTheDriveWithTheirText()
        {
            // E-010 (high bits above the 12-bit code set) and A-001
            var shown = Job("alarm", "200A,1");

            Assert.Equal("True", shown["alarmShown"]);
            // description, reason and remedy of each code from AlarmInfo.xml
            Assert.Equal("E-010;过载;负载超过额定值;减小负载或检查机械|A-001;电池电压低;编码器电池电压不足;更换电池", shown["alarms"]);
        }

        [Fact]
        public void TestRunEnablesJogsAndStopsThroughF1Commands()
        {
            var shown = Job("testrun");

            // jog speed 0x0312, jog mode F1-00 (0x2100), soft enable F1-05 (0x2105)
            Assert.Equal("300|1|1", shown["enabled"]);
            Assert.Equal("2", shown["forward"]);
            Assert.Equal("4", shown["stopped"]);
            // closing stops the run: enable and jog off, the form's jog buttons locked for the next open
            Assert.Equal("0|0|False|False", shown["closed"]);
        }

        [Fact]
        public void AlarmFormSkipsAnEmptyCodeWordAndShowsAnUnknownCodeWithoutText()
        {
            var shown = Job("alarm", "0,63");

            Assert.Equal("A-099;;;", shown["alarms"]);
        }
    }
}
