/*
 * Appends timestamped lines with a level tag to a daily log file. Every public method goes through
 * Write, which holds a single lock so writes from different threads of the process do not
 * interleave.
 */
using System;
using System.IO;

namespace Servo.BaseTool
{
    /// <summary>
    /// Writes Log/yyyy-MM-dd.log beside the program. Debug lines are written only in debug mode
    /// (DebugMode == 1).
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Any value other than 1 suppresses Debug output.
        /// </summary>
        public static int DebugMode;

        private static readonly object Locker = new();

        private static string LogDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void Info(string msg) => Write("INFO", msg);

        public static void Warn(string msg) => Write("WARN", msg);

        public static void Error(string msg) => Write("ERROR", msg);

        /// <summary>
        /// A null exception logs an empty message.
        /// </summary>
        public static void Error(Exception e) => Write("ERROR", e?.ToString());

        public static void Error(string msg, Exception e) => Write("ERROR", $"{msg} {e}");

        public static void Debug(string msg)
        {
            if (DebugMode == 1)
                Write("DEBUG", msg);
        }

        private static void Write(string level, string msg)
        {
            lock (Locker)
            {
                try
                {
                    // The folder is created on every write, so a Log folder deleted while the
                    // program runs is made again.
                    Directory.CreateDirectory(LogDir);
                    // The file name comes from the date at write time, so a run that passes
                    // midnight continues in a new file.
                    File.AppendAllText(Path.Combine(LogDir, $"{DateTime.Now:yyyy-MM-dd}.log"),
                        $"{DateTime.Now:HH:mm:ss.fff} [{level}] {msg}{Environment.NewLine}");
                }
                catch (Exception)
                {
                    // A log that cannot be written must not stop the program.
                }
            }
        }
    }
}
