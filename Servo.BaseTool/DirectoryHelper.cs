using System;
using System.IO;

namespace Servo.BaseTool
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Creates a new empty folder under the temp folder and returns its path.
        /// </summary>
        public static string CreateTempRadomDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
