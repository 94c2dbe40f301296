using System;
using System.Linq;
using Servo.BaseTool.Tools;
using Xunit;

namespace Servo.Libs.Tests.BaseTool
{
    public class FFTTests
    {
        [Fact]
        public void FrequencyResponseOfADelayHasHalfTheTransformedPointsAsBinsAndTheDelaysPhase()
        {
            // 5000 samples, of which the first 4096 are transformed; a cosine of 256 periods per
            // 4096 samples, and the same one sample later: -360 * 256 / 4096 = -22.5 degrees
            Func<int, double[]> cosine = delay => Enumerable.Range(0, 5000).Select(i => Math.Cos(2 * Math.PI * 256 * (i - delay) / 4096)).ToArray();

            var result = FFT.DataProcessing_FFT(cosine(0), cosine(1));

            Assert.Equal(2048, result[1].Count);
            Assert.Equal(-22.5, result[1][256], 3);
        }
    }
}
