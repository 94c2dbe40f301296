using System.Reflection;
using Servo;
using Servo.ServoAndMotorInfo;
using Xunit;

namespace ServoTests
{
    /// <summary>
    /// Which adjust forms the firmware allows: MainForm's gate for gain adjust / mechanical
    /// properties (360A, 361B) and the quick adjust switch (3710), versions compared as hex numbers.
    /// </summary>
    public class AdjustRuleTests
    {
        private static string Gate(string firmware)
        {
            ServoInformation.SerMotInfo.Firmversion = firmware;
            return typeof(Servo.MainForm).GetMethod("JudgeEnterAutoTuneForm", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, null).ToString();
        }

        [Fact]
        public void FirmwareVersionPicksTheTuningFormAndQuickAdjust()
        {
            var serial = ServoProject.SerialPortState;
            try
            {
                ServoProject.SerialPortState = true;
                ServoInformation.SerMotInfo.Servoseries = 51;
                Assert.Equal("success_360A_before", Gate("3609"));
                Assert.Equal("success_360A_after", Gate("360A"));
                // "3610" lies between 360A and 361B as a hex number
                Assert.Equal("success_360A_after", Gate("3610"));
                Assert.Equal("success_361B_after", Gate("361B"));
                ServoInformation.SerMotInfo.Servoseries = 50;
                Assert.Equal("wrongSerial", Gate("3710"));

                ServoInformation.SerMotInfo.Firmversion = "370F";
                Assert.False(ServoInformation.VersionAfter3710());
                ServoInformation.SerMotInfo.Firmversion = "371A";
                Assert.True(ServoInformation.VersionAfter3710());
            }
            finally
            {
                ServoProject.SerialPortState = serial;
            }
        }
    }
}
