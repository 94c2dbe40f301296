/*
 * Removes installed package folders from the working directory. The version list comes from the
 * ServoVer copy when present, otherwise from CurrentVer. Each entry's DateValue names a subfolder,
 * which is deleted if it resolves inside the working directory. A second pass deletes every
 * subfolder whose name contains eight consecutive digits, and then the ServoVer folder itself is
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UninstallHelper
{
    class Program
    {
        static string nativeVerpath = @"./CurrentVer/Version.xml";
        static string cloudVerpath = @"./ServoVer/Version.xml";
        static void Main(string[] args)
        {
            deleteAllextradic();
        }

        private static void deleteAllextradic()
        {
            SoftWareVersion sotfdate = new SoftWareVersion();

            // If neither file exists, the list stays empty, so only the digit-name pass and the
            // ServoVer removal run.
            if (System.IO.File.Exists(cloudVerpath))
            {
                sotfdate.ReadVersionDate(cloudVerpath);
            }
            else if (System.IO.File.Exists(nativeVerpath))
            {
                sotfdate.ReadVersionDate(nativeVerpath);
            }

            List<string> alldate = new List<string>();
            sotfdate.setupVersion.ForEach(item => alldate.Add(item.DateValue));


            //delete setup dic
            alldate.ForEach(item =>
                {
                    string setupPath = Environment.CurrentDirectory + "\\" + item;
                    // A null or empty DateValue yields the working directory itself, which fails
                    // the length check and is skipped.
                    if (!IsInsideFolder(Environment.CurrentDirectory, setupPath))
                    {
                        return;
                    }
                    var setup = new System.IO.DirectoryInfo(setupPath);
                    if (setup.Exists == true)
                    {
                        setup.Delete(true);
                    }
                });

            //delete ServoVer
            var Servo = new System.IO.DirectoryInfo(Environment.CurrentDirectory + "\\ServoVer");

            //delete Version dic

            var Version = new System.IO.DirectoryInfo(Environment.CurrentDirectory);

                    //获取当前的文件夹即更新的dic

                var currentDic = Version.GetDirectories();

            foreach (var item in currentDic)
            {
                // The pattern is unanchored, so both 12345678 and v12345678x match.
                if (Regex.Match(item.Name, @"\d{8}").Success)
                {
                    item.Delete(true);
                }
            }

            if (Servo.Exists)
            {
                Servo.Delete(true);
            }
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            // Appending a separator stops a sibling such as C:\app2 from matching base C:\app, and
            // the length test excludes the base itself.
            string root = System.IO.Path.GetFullPath(baseDir).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
