/*
 * Loads servo configuration data from a zip library and finds the parameter-definition XML for a
 * given servo model and version. Init opens the archive read-only into the shared ParaLibZip
 * handle and fills the static tables: serial list and motor types from the archive, alarms, and
 * CANopen PDO data. FileCheck and GetALLParaXmls query that same handle, so Init must run first.
 * When no exact entry exists, FileCheck tries DS5C/DS5L family names. As a last resort it builds a
 * new entry from the newest matching XML, reshaped against group sizes read from a running device,
 * writes it into the archive and reopens the archive read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Servo.Project.Utility;
using Servo.Project.Config;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;
using ServoView;
using DeviceInfo = Servo.Project.Utility.DeviceInfo;

namespace Servo.Project
{
    public static class ServoProject
    {
        public static string SoftSetupIniPath = ConstValue.SetupIniFile;
        /// <summary>
        /// Replaced as a whole by InitServoSerial; stays an empty list when the archive has no
        /// usable serial entry.
        /// </summary>
        public static List<ServoSerial> Serials = new List<ServoSerial>();
        public static MotorInformation MotorInfo = new MotorInformation();
        private static readonly object Locker = new object();
        /// <summary>
        /// FileCheck may dispose and reopen this handle, so ZipArchiveEntry objects taken from the
        /// earlier instance can no longer be opened afterwards.
        /// </summary>
        public static ZipArchive ParaLibZip;
        public static readonly CANOpenInfo CanOpenParams = new CANOpenInfo();
        

        /// <summary>
        /// 初始化xlib文件内容
        /// </summary>
        public static void Init()
        {
            // ZipFile.Open throws if the library file is missing, and nothing here catches it, so
            // none of the tables below get loaded.
            ParaLibZip = ZipFile.Open(ConstValue.XLibFile, ZipArchiveMode.Read);
            // Must follow the open above, because it reads from ParaLibZip.
            InitServoSerial();
            ZipArchiveEntry entry = ParaLibZip.GetEntry(ConstValue.MotorTypeFile);
            // A missing or zero-length entry leaves MotorInfo in its default state.
            if (entry != null && entry.Length > 0)
            {
                using (Stream s = entry.Open())
                {
                    MotorInfo.ReadMotorType(s);
                }
            }
            AllServoAlarm.Instance.ReadFromXml();
            // Reads its own XML file rather than the archive; if that load returns null, the PDO
            // tables keep their previous values.
            CanOpenParams.ReadFile();
        }
        /// <summary>
        /// 初始化指定串口信息
        /// </summary>
        public static void InitServoSerial()
        {
            ZipArchiveEntry entry = ParaLibZip.GetEntry(ConstValue.ServoSerialFile);
            if (entry != null && entry.Length > 0)
            {
                using (Stream s = entry.Open())
                {
                    // Replaces the whole list, dropping any earlier entries.
                    Serials = XmlHelper.LoadList<ServoSerial>(s);
                }
            }
        }
 
        /// <summary>
        /// Returns the AllPara.xml entry for servotype and ver. It tries, in order, the exact path,
        /// the DS5C/DS5C1 renames, GetDS5CDS5LFileName, and a regenerated entry, and it throws when
        /// none applies.
        /// </summary>
        public static ZipArchiveEntry FileCheck(int serialnum, int serialNo, string servotype, string ver)
        {
            // type keeps the model text unchanged; both the exact and the regenerated entry paths
            // use it, while serialnum may be recomputed below.
            string type = servotype;
            if (serialnum == 0)
            {
                // The prefix before the first '-' or '_' is parsed as a DeviceInfo.ServoModel
                // name, ignoring case; for example, "ds5c-1kd" parses "ds5c". Enum.Parse throws if
                // the prefix is not a member.
                serialnum = (int)Enum.Parse(typeof(DeviceInfo.ServoModel), servotype.Split('-', '_')[0], true);
            }

            // Example: type "DS5C-1KD" with ver "22b_21b" gives "DS5C-1KD/22b_21b/AllPara.xml".
            string fileName = $"{type}/{ver}/AllPara.xml";
            ZipArchiveEntry result = ParaLibZip.GetEntry(fileName);

            if (result != null)
            {
                return result;
            }

            /*是否是DS5L/C的串口*/
            bool isDS5S = serialnum == 54 || serialnum == 59;
            // Only serialNo 49 combined with serialnum 54 or 59 takes this family fallback; every
            // other case goes straight to regeneration.
            if (serialNo == 49 && isDS5S)
            {
                // Only the first '-' segment is replaced. A model with no '-' makes the sp[1]
                // check below throw.
                string[] sp = type.Split('-');
                sp[0] = "DS5C";
                string[] sp1 = type.Split('-');
                sp1[0] = "DS5C1";
                //当型号为DS5C-1KD 时，读取DS5C-1KD/22b_21b/Allpara，若不存在，则读取 DS5C1-1KD/22b_21b/Allpara
                if (sp[1].Length > 4)
                {
                    string f = "{0}/{1}/AllPara.xml";
                    // Example: "DS5S-1KD2A" becomes "DS5C-1KD2A/ver/AllPara.xml" here and
                    // "DS5C1-1KD2A/ver/AllPara.xml" for sfn1.
                    string sfn = string.Format(f, string.Join("-", sp), ver);
                    string sfn1 = string.Format(f, string.Join("-", sp1), ver);
                    result = ParaLibZip.GetEntry(sfn);
                    if (result != null)
                    {
                        return result;
                    }

                    result = ParaLibZip.GetEntry(sfn1);
                    if (result != null)
                    {
                        return result;
                    }

                    // GetDS5CDS5LFileName throws rather than returning null, so on this path a
                    // miss ends with an exception and never reaches regeneration.
                    result = GetDS5CDS5LFileName(serialNo, servotype, ver, serialnum, type);
                }
                else
                {
                    result = GetDS5CDS5LFileName(serialNo, servotype, ver, serialnum, type);
                }
            }

            if (result == null)
            {
                // This is a plain prefix match on the full path, so a model string also matches
                // longer model names that start with it.
                var files = ParaLibZip.Entries.Where(x => x.FullName.StartsWith(type) && x.FullName.EndsWith(".xml"));
                if (files.Any())
                {
                    // The newest candidate by LastWriteTime is used as the template.
                    ZipArchiveEntry targetFile = files.OrderBy(x => x.LastWriteTime).Last();
                    // The temp file gets a unique name relative to the current working directory.
                    string tmp = $"{Guid.NewGuid()}.xml";
                    targetFile.ExtractToFile(tmp, true);
                    // The read handle is released so the library can be reopened in Update mode
                    // below.
                    ParaLibZip.Dispose();
                    try
                    {
                    AllParameter ap = XmlHelper.LoadXml<AllParameter>(tmp);
                    // Reshaping happens only while a project is running; otherwise the template is
                    // reserialized unchanged under the new name.
                    if (ProjectManager.Instance.CurrentProject?.IsRunning??false)
                    {
                        if (ap != null && ap.Paras?.Count > 0)
                        {
                            // Reads 16 values starting at 0x1E01. starts[i] is the value that
                            // group i's last address plus length must equal after reshaping.
                            var starts = ProjectManager.Instance.CurrentProject.ReadVals(0x1E01, 16);
                            // Natural sort puts "P3-10" after "P3-9", so Last() on a group is its
                            // highest-numbered item.
                            var prList = ap.Paras.OrderBy(x => x.SerialNumber, new NaturalSortComparer()).ToList();
                            for (int i = 0; i < 16; i++)
                            {
                                // Groups are selected by the prefix "P" plus i in hex, so i = 10
                                // selects items starting with "PA".
                                var sublist = prList.FindAll(x => x.SerialNumber.StartsWith("P" + i.ToString("X")));
                                if (sublist.Count == 0)
                                {
                                    continue;
                                }

                                var tuple = GetAddrAndLength(sublist.Last());
                                // Trims the end of group i until its last address plus length fits
                                // starts[i]. Example: if the last item is P3-40 with length 1 and
                                // starts[3] is 38, P3-40 and P3-39 are removed. If every item in
                                // the group is removed, the group is skipped.
                                while (tuple.Item1 + tuple.Item2 > starts[i])
                                {
                                    ap.Paras.Remove(sublist[sublist.Count - 1]);
                                    sublist.RemoveAt(sublist.Count - 1);
                                    if (sublist.Count == 0)
                                    {
                                        break;
                                    }
                                    tuple = GetAddrAndLength(sublist.Last());
                                }

                                if (sublist.Count == 0)
                                {
                                    continue;
                                }

                                if (tuple.Item1 + tuple.Item2 < starts[i])
                                {
                                    List<XMLParaItem> list = new List<XMLParaItem>();
                                    // Filler items continue numbering after the last item.
                                    // Example: last P3-35 with length 1 and starts[3] = 38 gives
                                    // 38 - 35 - 1 = 2 items, P3-36 and P3-37.
                                    for (int j = 0; j < (starts[i] - tuple.Item1 - tuple.Item2); j++)
                                    {
                                        list.Add(new XMLParaItem()
                                        {
                                            SerialNumber = $"P{i.ToString("X")}-{tuple.Item1 + j + 1}",
                                            Name = "未定义",
                                            IsHex = false,
                                            IsWR = true,
                                            Min = "-32768",
                                            Max = "32767",
                                            FitMode = "1|2|3|4|5|6|7|8|9|10",
                                            AdminType = 0,
                                            ChangeState = 0
                                        });
                                    }

                                    int index = ap.Paras.IndexOf(sublist.Last());
                                    // Inserting at the index of the group's last item places the
                                    // filler ahead of that item in ap.Paras.
                                    ap.Paras.InsertRange(index, list);
                                }
                            }
                        }
                    }
                    XmlHelper.WriteXml(ap, tmp);
                    // CreateEntryFromFile stores the entry under the exact name fileName, so later
                    // calls succeed on the first lookup.
                    ParaLibZip = ZipFile.Open(ConstValue.XLibFile, ZipArchiveMode.Update);
                    ParaLibZip.CreateEntryFromFile(tmp, fileName);
                    // Disposing commits the update; the library is then reopened read-only so the
                    // other methods see a consistent handle.
                    ParaLibZip.Dispose();
                    ParaLibZip = ZipFile.Open(ConstValue.XLibFile, ZipArchiveMode.Read);
                    result = ParaLibZip.GetEntry(fileName);
                    }
                    catch
                    {
                        // On any failure the read-only handle is restored before rethrowing, so
                        // ParaLibZip stays usable.
                        ParaLibZip.Dispose();
                        ParaLibZip = ZipFile.Open(ConstValue.XLibFile, ZipArchiveMode.Read);
                        throw;
                    }
                    try
                    {
                        // A failed delete is ignored and does not affect the returned entry.
                        System.IO.File.Delete(tmp);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    throw new Exception(Resources.Properties.Resources.NoConfigFileFound);
                }
            }

            return result;
        }
        /// <summary>
        /// 获取参数地址和长度 
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        static Tuple<int,int> GetAddrAndLength(XMLParaItem item)
        {
            // Both the ASCII '~' and the fullwidth '～' are accepted as the range separator.
            string startstr = item.SerialNumber.Replace("~", "～");
            int startaddr = 1;
            int length = 1;
            string[] arr =startstr.Split(new char[]{'.','～' })[0].Split('-');
            if (arr.Length == 2)
            {
                // TryParse writes 0 on failure, so a non-numeric number yields address 0; a text
                // with no '-' keeps the default 1.
                int.TryParse(arr[1], out startaddr);
            }
            // Range length applies only to forms without '.'. The second half must itself contain
            // '-', or the Split below throws.
            if(startstr.Contains('～') && !startstr.Contains('.'))
            {
                var littlearr = startstr.Split('～');
                string l1 = littlearr[0].Split('-')[1];
                string l2 = littlearr[1].Split('-')[1];
                if(int.TryParse(l1,out int i) && int.TryParse(l2, out int j))
                {
                    length = j - i + 1;
                }
            }
            return new Tuple<int, int>(startaddr, length);
        }


        /// <summary>
        /// Maps serialnum 54 or 59 to the DS5C/DS5C1 names and 52 or 57 to the DS5L/DS5L1 names,
        /// for serialNo 49 only. It throws when the inputs fall outside these cases or no entry
        /// exists.
        /// </summary>
        private static ZipArchiveEntry GetDS5CDS5LFileName(int serialNo, string servotype, string ver,
            int serialnum, string type)
        {
            /*是否是DS5L/C的串口*/
            bool isDS5S = serialnum == 54 || serialnum == 59;
            /*是否是DS5的4串口*/
            bool isDS5 = serialnum == 52 || serialnum == 57;

            ZipArchiveEntry result;
            if (serialNo == 49 && (isDS5S || isDS5))
            {
                string[] sp = type.Split('-');
                sp[0] = isDS5S ? "DS5C" : "DS5L";
                string[] sp1 = type.Split('-');
                sp1[0] = isDS5S ? "DS5C1" : "DS5L1";
                // For the DS5C family the version is cut to three characters plus "0"; for
                // example, "22b_21b" becomes "22b0". Substring throws if ver is shorter than three
                // characters.
                string v = isDS5S ? string.Format("{0}0", ver.Substring(0, 3)) : ver;
                // Models containing "ZJ" are looked up under a "ZJ/" folder.
                string protocalpath = servotype.Contains("ZJ") ? "ZJ/{0}/{1}/AllPara.xml" : "{0}/{1}/AllPara.xml";
                string sfn = string.Format(protocalpath, string.Join("-", sp), v);
                string sfn1 = string.Format(protocalpath, string.Join("-", sp1), v);
                result = ParaLibZip.GetEntry(sfn);
                if (result == null)
                {
                    result = ParaLibZip.GetEntry(sfn1);
                    if (result == null)
                    {
                        throw new Exception(Resources.Properties.Resources.NoConfigFileFound);
                    }
                }
            }
            else
            {
                throw new Exception(Resources.Properties.Resources.NoConfigFileFound);
            }

            return result;
        }

        /// <summary>
        /// Lists the full paths of entries whose file name ends in AllPara.xml, ignoring case, in
        /// archive order.
        /// </summary>
        public static List<string> GetALLParaXmls()
        {
            List<string> result = new List<string>();
            foreach (var item in ParaLibZip.Entries)
            {
                if (item.Name.ToUpper().EndsWith("ALLPARA.XML"))
                {
                    result.Add(item.FullName);
                }
            }
            return result;
        }
    }
}
