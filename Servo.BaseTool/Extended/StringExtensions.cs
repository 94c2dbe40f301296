using System.IO;

namespace Servo.BaseTool.Extended
{
    public static class StringExtensions
    {
        /// <summary>
        /// The full form of a chosen file path; empty for none.
        /// </summary>
        public static string SafePath(this string path)
        {
            return string.IsNullOrWhiteSpace(path) ? string.Empty : Path.GetFullPath(path.Trim());
        }
    }
}
