using System;
using System.Collections.Generic;
using System.Linq;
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

        [Fact]
        public void FrequencyResponseOfADelayHasOneBinPerListedFrequencyAndTheDelaysPhase()
        {
            // 5000 samples, of which the first 4096 are transformed; a cosine of 256 periods per
            // 4096 samples, and the same one sample later: -360 * 256 / 4096 = -22.5 degrees
            Func<int, double[]> cosine = delay => Enumerable.Range(0, 5000).Select(i => Math.Cos(2 * Math.PI * 256 * (i - delay) / 4096)).ToArray();
            var fft = typeof(MainForm).Assembly.GetType("Servo.MechanicalProperties.FFT");

            var result = (List<List<double>>)fft.GetMethod("DataProcessing_FFT").Invoke(null, new object[] { cosine(0), cosine(1) });

            Assert.Equal(((List<double>)fft.GetMethod("Frequency").Invoke(null, new object[] { 4096.0 })).Count, result[1].Count);
            Assert.Equal(-22.5, result[1][256], 3);
        }
    }
}
