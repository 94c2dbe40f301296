/*
 * Holds one station's number, serial port and axis, plus a display label.
 */
using Conn;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Project.Enums;
using Servo.Project.Utility;
using System.Collections.Concurrent;
using System.IO.Compression;

namespace Servo.Project.Common
{
    public class StationConfig
    {
        public byte StationNo { get; set; }

        public string SerialType { get; set; }  //连接的串口

        public ServoAxis MotionNo { get; set; }  //轴号

        /// <summary>
        /// Shows the number one-based: StationNo 0 on COM3 gives "ID1-COM3".
        /// </summary>
        public string ShowValue => $"ID{StationNo + 1}-{SerialType}";

    }
}
