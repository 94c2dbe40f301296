using Servo.Resources.Properties;
using Xunit;

namespace Servo.Libs.Tests.Resources
{
    public class ResourcesTests
    {
        [Fact]
        public void TipCaptionComesFromTheEmbeddedStrings()
        {
            // The caption of MotorUtility.ShowInfoMsg.
            Assert.Equal("Tip", Servo.Resources.Properties.Resources.TipInfo);
        }
    }
}
