/*
 * Starts the servo tool in this order: optional command-line file path, the global UI exception
 * handler, language, the serial log, then the main form. The handler is attached before any other
 * startup call, so failures during startup appear as dialogs. Lang.Nation must be set before
 * Lang.Init runs. Application_ThreadException turns known exception kinds into short translated
 * messages instead of raw traces.
 */
using System;
using System.Windows.Forms;
using Servo.ServoPara;
using System.IO;
using SFCModule.Utility;
using CommonLib;
using System.Threading;
using static ElbeLia.ModbusComm;
namespace Servo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string temp = "";
            if (args != null && args.Length > 0)
            {
                // The arguments are joined again with spaces, so an unquoted path that was split
                // at its spaces becomes one path.
                temp = string.Join(" ", args);
                MainForm.StartfilePath = temp.Trim();
            }

            Application.ThreadException += Application_ThreadException;
            ServoProject.Init();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // setup.ini is read from the folder above the startup folder. Any value other than
            // "zh" selects English.
            string lan = Servo.ServoPara.ServoConfig.ReadString("General", "language", "", Application.StartupPath + "/../setup.ini");
            if (lan == "zh")
            {
                Lang.Nation = "zh-CHS";
            }
            else
            {
                Lang.Nation = "en";
            }

            #region 配置日志
            // The log file is created only when no file path was passed, so a run started with a
            // file leaves RS232Log.Sw unset.
            if (temp.Trim() == "")
            {
                Directory.CreateDirectory(Application.StartupPath + "/Log");
                RS232Log.Sw = new StreamWriter(Application.StartupPath + "/Log/232Log.txt");
            }

            string flagPrintLog = ServoConfig.ReadString("General", "printlog", "", Application.StartupPath + "/../setup.ini");
            if (flagPrintLog == "true")
                RS232Log.IsPrint = true;
            #endregion



            Lang.Init();
            ServoConfig.InitAboutFormVal();
            Application.Run(new MainForm());
        }

        /// <summary>
        /// 异常处理函数
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Types are matched exactly with GetType(). A subclass such as FileNotFoundException
            // therefore misses the IOException branch and gets the generic message.
            if (e.Exception.Message == Lang.Tr("端口被关闭。") || e.Exception.GetType() == typeof(UnauthorizedAccessException))
            {
                CommonLib.Utility.ShowErrMsg(Lang.Tr("端口被关闭。"));
            }
            else if (e.Exception.Message == Lang.Tr("没有找到该机型的配置文件！") || e.Exception.Message.Contains(Lang.Tr("找不到参数：")))
            {
                CommonLib.Utility.ShowErrMsg(e.Exception.Message);
            }
            else if (e.Exception.GetType() == typeof(System.IO.IOException))
            {
                CommonLib.Utility.ShowErrMsg(e.Exception.Message);
            }
            else if (e.Exception.GetType() == typeof(TimeoutException))
            {
                CommonLib.Utility.ShowErrMsg(Lang.Tr("通讯超时。"));
            }
            else if (e.Exception.GetType() == typeof(IllegalException))
            {
                CommonLib.Utility.ShowErrMsg(Lang.Tr("通信中接收到的数据有错误"));
            }
            else if (e.Exception.GetType() == typeof(CahnnelConfigException))
            {
                CommonLib.Utility.ShowErrMsg(Lang.Tr("通道配置错误，请检查输入通道的配置值。"));
            }
            else
            {
                // The inner Format inserts the translated labels and turns {{0}}, {{1}}, {{2}}
                // into placeholders. The outer Format then fills in the type, message and stack
                // trace.
                string msg = string.Format(string.Format("{0}{{0}}\r\n{1}{{1}}\r\n{2}{{2}}", Lang.Tr("捕获到未处理异常："), Lang.Tr("异常信息："), Lang.Tr("异常堆栈：")), e.Exception.GetType(), e.Exception.Message, e.Exception.StackTrace);
                CommonLib.Utility.ShowErrMsg(msg);
            }
        }
    }
}
