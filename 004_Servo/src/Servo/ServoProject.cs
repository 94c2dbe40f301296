/*
 * Keeps process-wide static state shared by the forms: the background and temporary projects,
 * flags for the serial link and the drive, lists of series and parameters, the opened parameter
 * library archive and the serial port settings. Init must run before anything uses ParaLibZip or
 * SpConfig.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using Ionic.Zip;
using ElbeLia;
using Servo.SerialCommunication;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;

namespace Servo
{
    /// <summary>
    /// 程序全局状态：当前工程、串口与伺服状态、参数库
    /// </summary>
    public static class ServoProject
    {
        /// <summary>
        /// 参数库文件，与程序同目录
        /// </summary>
        public const string ParaLibFileName = "ParaLib.zip";

        public static Project BackgroundProject = new Project();
        public static Project TempProject = new Project();

        /// <summary>
        /// Polled by the monitor form's timer, which stops polling when this is false.
        /// </summary>
        public static bool SerialPortState;
        public static bool ServoState;
        public static bool ServoAlarm;
        /// <summary>
        /// TestRunForm sets this when it enables the drive for jogging, and reads it to choose
        /// between enabling and stopping.
        /// </summary>
        public static bool ServoEnable;
        public static bool IsOpenFile;

        public static List<short> SampleChannel = new List<short>();
        public static List<ServoSerial> Serials = new List<ServoSerial>();
        public static List<ServoParaVal> UgroupInfo = new List<ServoParaVal>();

        public static ZipFile ParaLibZip;
        public static SerialPortsConfig SpConfig = new SerialPortsConfig();
        public static SerialPort SerialPort = new SerialPort();

        public static string SoftCurrentVer = "";
        public static string SoftCurrentDate = "";

        /// <summary>
        /// 打开参数库并读取串口配置
        /// </summary>
        public static void Init()
        {
            // The path is built from the executable's folder rather than the current directory, so
            // the library is found wherever the program is started from.
            ParaLibZip = ZipFile.Read(Path.Combine(Application.StartupPath, ParaLibFileName));
            SpConfig.ReadXml();
        }

        /// <summary>
        /// 伺服状态字（0x1F00）
        /// </summary>
        public static short ServoStatusWord()
        {
            // The array starts at zero, so 0 comes back unless ReadWords writes the register value
            // into it.
            var data = new short[1];
            ModbusComm.ReadWords(0x1F00, data);
            return data[0];
        }
    }
}
