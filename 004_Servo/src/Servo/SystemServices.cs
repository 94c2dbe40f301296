/*
 * Collects small system helpers. These are a holder for two login-related strings, a call that
 * asks Windows to keep the machine and optionally the display awake, and an upload of a packed
 * data file to the update server that deletes the file after success. There is also a rectangle
 * struct laid out for native interop.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Servo.ServoPara;

namespace Servo
{
    /// <summary>
    /// 登录配置（../Loginconfig.ini，JSON）
    /// </summary>
    public class LoginConfig
    {
        public string CurVersion { get; set; }
        public string CurDate { get; set; }
    }

    /// <summary>
    /// 阻止系统休眠
    /// </summary>
    public static class SystemSleepManagement
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        public static void PreventSleep(bool includeDisplay)
        {
            try
            {
                // ES_CONTINUOUS keeps the request in force for the thread until the state is set
                // again, instead of resetting the idle timer only once.
                SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | (includeDisplay ? ES_DISPLAY_REQUIRED : 0));
            }
            catch (DllNotFoundException)
            {
                // 非Windows系统没有kernel32
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }

    /// <summary>
    /// 上传程序目录下的ServoData.zip到../setup.ini [General] updateurl所指服务器的upload
    /// </summary>
    public static class ServoUploadHelper
    {
        public static void UpdataServer()
        {
            var file = Application.StartupPath + "/ServoData.zip";
            var url = ServoConfig.ReadString("General", "updateurl", "http://127.0.0.1:8088/", Application.StartupPath + "/../setup.ini").TrimEnd('/') + "/upload";
            // Nothing is sent when the file is absent.
            if (!File.Exists(file)) return;
            try
            {
                using (var client = new WebClient())
                {
                    client.UploadFile(url, file);
                }
                // The file is deleted only after UploadFile returns without a WebException; other
                // exception types are not caught here.
                File.Delete(file);
            }
            catch (WebException)
            {
                // 上传失败时保留文件，下次关闭时再上传
            }
        }
    }

    /// <summary>
    /// Sequential layout keeps the four ints in declared order, matching the native left, top,
    /// right, bottom rectangle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
