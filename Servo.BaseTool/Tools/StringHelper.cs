using System;

namespace Servo.BaseTool.Tools
{
    public static class StringHelper
    {
        /// <summary>
        /// The low len bits of value as 0/1 text, highest first: (5, 3) gives "101".
        /// </summary>
        public static string ToBinaryString(int value, int len)
        {
            var text = Convert.ToString(value, 2).PadLeft(len, '0');
            return text.Substring(text.Length - len);
        }
    }
}
