/*
 * Hands out plot line colors from a fixed four-entry cycle (white, yellow, cyan, red) through
 * shared static state. NextColor advances one process-wide index, CurrentColor reads it, and Reset
 * rewinds it to before the first color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ServoView.View.Controls
{
    internal static class DefaultColor
    {
        /// <summary>
        /// -1 means no color has been handed out yet, and CurrentColor then falls back to white.
        /// </summary>
        private static int _index = -1;
        private static List<Color> Colors = new List<Color> { Color.White, Color.Yellow, Color.FromArgb(255, 0, 255, 255), Color.Red };

        /// <summary>
        /// 白色
        /// </summary>
        public static Color WhiteColor => Colors[0];
        /// <summary>
        /// 黄色
        /// </summary>
        public static Color YellowColor => Colors[1];
        /// <summary>
        /// 青色
        /// </summary>
        public static Color CyanColor => Colors[2];
        /// <summary>
        /// 红色
        /// </summary>
        public static Color RedColor => Colors[3];

        public static Color NextColor()
        {
            _index++;
            // After red (index 3) the index wraps to 0, so a fifth call returns white again.
            if (_index < Colors.Count) return Colors[_index];
            _index = 0;
            return Colors[0];
        }

        public static Color CurrentColor()
        {
            return _index >= 0 && _index < Colors.Count ? Colors[_index] : Colors[0];

        }
        public static void Reset()
        {
            _index = -1;
        }
    }
}
