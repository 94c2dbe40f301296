using System.Globalization;
using Xunit;
using Res = Servo.Resources.Properties.Resources;

namespace Servo.Libs.Tests.Resources
{
    public class ResourcesTests
    {
        [Fact]
        public void TipCaptionComesFromTheEmbeddedStringsInEachLanguage()
        {
            // The caption of MotorUtility.ShowInfoMsg; the menu switches between en-US and zh-CN.
            try
            {
                Res.Culture = CultureInfo.GetCultureInfo("en-US");
                Assert.Equal("Tip", Res.TipInfo);
                Res.Culture = CultureInfo.GetCultureInfo("zh-CN");
                Assert.Equal("提示", Res.TipInfo);
            }
            finally
            {
                Res.Culture = null;
            }
        }
    }
}
