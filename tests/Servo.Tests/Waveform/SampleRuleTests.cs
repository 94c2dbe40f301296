using System;
using System.Collections.Generic;
using Servo;
using Servo.WaveformCurve;
using Xunit;

namespace ServoTests
{
    /// <summary>
    /// Rules the curve capture rests on: how a channel number tells the size and form of its
    /// samples, and which configured channels the drive's sample buffer holds.
    /// </summary>
    public class SampleRuleTests
    {
        private static double Convert(short channel, byte[] bytes)
        {
            var type = SampleConfig.GetDataTypeByChannelType(channel);
            Assert.Equal(bytes.Length, SampleConfig.GetLengthByDataType(type));
            SampleConfig.ByteConvert(out var value, bytes, type);
            return System.Convert.ToDouble(value);
        }

        [Fact]
        public void ChannelTypeBitsGiveSampleSizeAndForm()
        {
            // bits 12-15 of the channel number: 0 float, 1 int32, 3 double (8 bytes), 7 IQ24
            Assert.Equal(-1.5, Convert(0x0601, BitConverter.GetBytes(-1.5f)));
            Assert.Equal(-200, Convert(0x1203, BitConverter.GetBytes(-200)));
            Assert.Equal(2.25, Convert(0x3001, BitConverter.GetBytes(2.25)));
            Assert.Equal(-0.5, Convert(0x7001, BitConverter.GetBytes(-(1 << 23))));
        }

        [Fact]
        public void SampledChannelsAreTheRealOnesOfTheWrittenConfig()
        {
            // not sampled (0) and virtual channels (negative) take no room in the buffer
            SampleConfig.SaveConfig = new Config { ChannelConfig = new List<short> { 0x0601, 0, -2, 0x1203, -769 } };

            ParaConfig.ChannelAssignment();

            Assert.Equal(new List<short> { 0x0601, 0x1203 }, ServoProject.SampleChannel);
        }

        [Fact]
        public void SampleCountIsCappedByTheBufferOverTheConfiguredChannels()
        {
            Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servoseries = 51;
            // 0x8000 bytes over 4 channels of 4 bytes hold 2048 points
            Assert.Equal("2048", SampleConfig.MaxTimesByChannel("5000", 4));
            Assert.Equal("1000", SampleConfig.MaxTimesByChannel("1000", 4));
        }
    }
}
