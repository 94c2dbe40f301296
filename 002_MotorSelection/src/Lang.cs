/*
 * Forwards UI text lookup and the Chinese-language check to LanguageManager.Instance.
 */
using Servo.BaseTool;
using System;

namespace MotorSelection
{
    class Lang
    {
        public static Func<string, string> Tr = LanguageManager.Instance.GetResoucesString;

        /// <summary>
        /// 是否为中文
        /// </summary>
        public static bool IsChinese => LanguageManager.Instance.IsCn;
    }
}
