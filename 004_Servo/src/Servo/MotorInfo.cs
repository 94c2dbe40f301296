/*
 * Plain holder pairing a motor code string with a motor type string.
 */
using System;

namespace Servo
{
    public class MotorInfo
    {
        //电机代号
        public string MotorCode { get; set; }
        //电机类型
        public string Type { get; set; }
    }
}
