using System;
using System.Collections.Generic;
using System.IO;

namespace Servo.BaseTool
{
    /// <summary>
    /// File names, link settings and access passwords shared by the program's parts. Paths are
    /// beside the program; *Xml / *File names without a folder are entries of the parameter
    /// library zip (XLibFile).
    /// </summary>
    public static class ConstValue
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string ConfigDir = Path.Combine(BaseDir, "config");

        #region files beside the program
        public static string SetupIniFile = Path.GetFullPath(Path.Combine(BaseDir, "..", "setup.ini"));
        /// <summary>
        /// 参数库
        /// </summary>
        public static string XLibFile = Path.Combine(BaseDir, "ParaLib.zip");
        public static string SerialConfigFile = Path.Combine(ConfigDir, "SerialPortData.xml");
        public static string LanguagePackFile = Path.Combine(ConfigDir, "LanguagePack.xml");
        public static string CANOpenInfoFile = Path.Combine(ConfigDir, "CANOpenInfo.xml");
        public static string ParamMenuConfigFile = Path.Combine(ConfigDir, "ParamMenuConfig.xml");
        public static string SampRegValFile = Path.Combine(ConfigDir, "SampRegVal.xml");
        public static string RTSampFreqFile = Path.Combine(ConfigDir, "RTSampFreq.xml");
        public static string PathPicture = Path.Combine(BaseDir, "Picture");
        #endregion

        #region entries of the parameter library
        public static string ServoSerialFile = "ServoSerial.xml";
        public static string MotorTypeFile = "MotorType.xml";
        public static string AlarmInfoXml = "AlarmInfo.xml";
        public static string ServoMonitorXml = "ServoMonitor.xml";
        public static string ServoPortParamsXml = "ServoPortParams.xml";
        public static string MotorInfosXml = "MotorInfos.xml";
        public static string InstitutionalComponentXml = "InstitutionalComponent.xml";
        public static string AddLineMotorConfigFile = "AddLineMotorConfig.xml";
        #endregion

        /// <summary>
        /// Parameter name prefix to the high digit of its register address.
        /// </summary>
        public static readonly Dictionary<char, char> AddressDefines = new()
        {
            { 'P', '0' },
            { 'U', '1' },
            { 'F', '2' },
        };

        /// <summary>
        /// Baud code of P7-11.0～1 to the rate (the order of the drive's rate list).
        /// </summary>
        public static readonly Dictionary<int, int> ServoBaudRates = new()
        {
            { 0, 300 },
            { 1, 600 },
            { 2, 1200 },
            { 3, 2400 },
            { 4, 4800 },
            { 5, 9600 },
            { 6, 19200 },
            { 7, 38400 },
            { 8, 57600 },
            { 9, 115200 },
            { 10, 192000 },
            { 11, 256000 },
            { 12, 288000 },
            { 13, 384000 },
            { 14, 512000 },
            { 15, 576000 },
            { 16, 768000 },
            { 17, 1000000 },
            { 18, 2000000 },
            { 19, 3000000 },
            { 20, 4000000 },
            { 21, 5000000 },
            { 22, 6000000 },
        };

        /// <summary>
        /// Rates offered in the serial settings.
        /// </summary>
        public static readonly List<int> DefBaudRates = new() { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600, 1000000, 2000000 };

        /// <summary>
        /// Rates tried by auto-connect.
        /// </summary>
        public static readonly List<int> LinkedBaudRates = new() { 115200, 57600, 19200, 9600 };

        /// <summary>
        /// Attempts per Modbus request.
        /// </summary>
        public static int RetryNum = 3;

        public static int SerialBufferSize = 4096;

        #region access passwords
        public static string DeveloperPwd = "888888";
        public static string GantryPwd = "666666";
        public static string ParamPassword = "123456";
        public static string SuperPwd = "999999";
        #endregion
    }
}
