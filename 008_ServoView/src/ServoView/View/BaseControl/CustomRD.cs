using System.Windows;

namespace Servo.BaseTool.Extended
{
    /// <summary>
    /// A resource dictionary with an id, so a merged dictionary can be found again (the theme).
    /// </summary>
    public class CustomRD : ResourceDictionary
    {
        public string CustomID { get; set; }
    }
}
