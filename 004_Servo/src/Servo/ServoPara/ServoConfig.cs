/*
 * Reads single values from ini-style text files with a small line parser. The parser supplies the
 * program's version and date strings, with a fallback to a stamp built into the code. It also
 * holds the static project data container, whose four parts are read from named entries of a
 * project archive. A part whose entry can't be read is replaced by an empty instance.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Servo.ServoPara
{
    public enum GroupParams
    {
        OverView,
        FunctionalGroup,
        GainAdjustment
    }

    /// <summary>
    /// ini配置文件读取
    /// </summary>
    public static class ServoConfig
    {
        /// <summary>
        /// 读取[section]下key的值，文件、节或键不存在时返回def
        /// </summary>
        public static string ReadString(string section, string key, string def, string iniPath)
        {
            // A missing file returns def, just as a missing section or key does.
            if (!File.Exists(iniPath)) return def;
            var inSection = false;
            foreach (var raw in File.ReadAllLines(iniPath))
            {
                var line = raw.Trim();
                // Lines are trimmed first, so indented comments and blank lines are skipped too.
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    // Every header line resets inSection, so keys after a later, different header
                    // no longer match. Names compare without regard to case, so [aboutform]
                    // matches AboutForm.
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                if (!inSection) continue;
                var index = line.IndexOf('=');
                // index > 0 skips lines that have no '=' or that start with it. The first match
                // wins, so a duplicate key later in the section is ignored. Example: "Flag = 1"
                // under [AboutForm] returns "1" for key "flag".
                if (index > 0 && string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(index + 1).Trim();
                }
            }
            return def;
        }

        /// <summary>
        /// 软件版本与日期：../setup.ini [AboutForm] flag为1时取其中的ver、date，否则取程序内置的版本戳
        /// </summary>
        public static void InitAboutFormVal()
        {
            var path = Application.StartupPath + "/../setup.ini";
            // Only the exact value 1 selects the file's ver and date; a missing file or any other
            // value uses the built-in stamp.
            if (ReadString("AboutForm", "flag", "", path) == "1")
            {
                ServoProject.SoftCurrentVer = ReadString("AboutForm", "ver", "", path);
                ServoProject.SoftCurrentDate = ReadString("AboutForm", "date", "", path);
                return;
            }
            DateTime day, time;
            DateTime.TryParse("2025-11-07", out day);
            DateTime.TryParse("10:42:04", out time);
            //以天为单位记录 2000年每到1天++，以秒为单位记录 每2秒++
            ServoProject.SoftCurrentVer = "1.0." + (day - new DateTime(2000, 1, 1)).Days + "." + (time.Hour * 3600 + time.Minute * 60 + time.Second) / 2;
            ServoProject.SoftCurrentDate = "2025-11-07";
        }
    }

    public static class ServoSaveData
    {
        public static ServoDatas ServoDatas = new ServoDatas();
    }

    /// <summary>
    /// 工程文件（.spro）中的全部数据
    /// </summary>
    public class ServoDatas
    {
        public Servo.ParameterConfiguration.SaveSevroPgroupData PgroupData = new Servo.ParameterConfiguration.SaveSevroPgroupData();
        public Servo.WaveformCurve.CurveAcquisition.SampConfigAndData SampData = new Servo.WaveformCurve.CurveAcquisition.SampConfigAndData();
        public Servo.MechanicalProperties.SampData MechanicalSampData = new Servo.MechanicalProperties.SampData();
        public Servo.WaveformCurve.RealTimeDatas RealTimeData = new Servo.WaveformCurve.RealTimeDatas();

        /// <summary>
        /// 读取.spro中的各部分，文件中没有的部分保持为空
        /// </summary>
        public void OpenFile(string filepath)
        {
            // Each part is rebuilt from its own entry, so data from a previously opened project
            // never carries over into one whose file lacks that entry.
            PgroupData = ReadPart(new Servo.ParameterConfiguration.SaveSevroPgroupData(), filepath, "PGroupData.xml");
            SampData = ReadPart(new Servo.WaveformCurve.CurveAcquisition.SampConfigAndData(), filepath, "SampData.xml");
            MechanicalSampData = ReadPart(new Servo.MechanicalProperties.SampData(), filepath, "MachData.xml");
            RealTimeData = ReadPart(new Servo.WaveformCurve.RealTimeDatas(), filepath, "RecordData.xml");
        }

        static T ReadPart<T>(T empty, string filepath, string entry) where T : class
        {
            object o = empty;
            // ReadZips receives the empty instance as o and the result is cast from whatever it
            // leaves there; when it returns false, the fresh empty instance is returned instead.
            return CommonLib.XMLFile.ReadZips(ref o, filepath, entry) ? (T)o : empty;
        }
    }
}
