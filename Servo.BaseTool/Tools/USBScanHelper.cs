using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace Servo.BaseTool.Tools
{
    public static class USBScanHelper
    {
        /// <summary>
        /// Serial port names present now, sorted. Off Windows the USB serial device nodes are
        /// listed from /dev as well, since the system list leaves out linked devices.
        /// </summary>
        public static List<string> ScanCom()
        {
            var names = SerialPort.GetPortNames().ToList();
            if (!OperatingSystem.IsWindows() && Directory.Exists("/dev"))
                names.AddRange(Directory.EnumerateFiles("/dev", "tty*").Where(x => x.StartsWith("/dev/ttyUSB") || x.StartsWith("/dev/ttyACM")));
            return names.Distinct().OrderBy(x => x).ToList();
        }
    }
}
