/*
 * Holds the serial port settings that are loaded from and saved to config/SerialPortData.xml, and
 * copies them onto a SerialPort. InitSerialPort closes the port first and does not reopen it.
 */
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonLib;
using Servo;

namespace Servo.SerialCommunication
{
    /// <summary>
    /// 串口的配置类。
    /// </summary>
    public class SerialPortsConfig
    {
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        /// <summary>
        /// Stored as the integer value of the System.IO.Ports.Parity enum; StopBits is stored the
        /// same way.
        /// </summary>
        public int Parity { get; set; }
        public int StopBits { get; set; }
        public int DataBits { get; set; }

        static readonly string FileName = Application.StartupPath + "/config/SerialPortData.xml";
       
        
        public void WriteXml()
        {
            XMLFile.Write(this, FileName);
        }

        /// <summary>
        /// 从文件中读取串口配置数据。
        /// </summary>
        public void ReadXml()
        {
            object o = this;
            XMLFile.Read(ref o, FileName);
            // The loaded result goes into the static ServoProject.SpConfig, not into this
            // instance.
            ServoProject.SpConfig = o as SerialPortsConfig;

        }

        /// <summary>
        /// 初始化串口相关属性
        /// </summary>
        public void InitSerialPort(SerialPort sp, int time) 
        {
            // A SerialPort must be closed before PortName can change, so an open port is closed
            // first. Reopening it is left to the caller.
            FreeSP(sp); 
            sp.PortName = PortName;
            sp.BaudRate = BaudRate;
            sp.Parity = (Parity)Parity;
            sp.StopBits = (StopBits)StopBits;
            sp.DataBits = DataBits;
            // time is in milliseconds and sets both the read and the write timeout.
            sp.ReadTimeout =time;
            sp.WriteTimeout =time ;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        static void FreeSP(SerialPort sp)
        {
            if (sp == null || !sp.IsOpen) return;
            sp.Close();
        }

        public static void Disconnect(SerialPort sp)
        {
            FreeSP(sp);
        }

    }
}
