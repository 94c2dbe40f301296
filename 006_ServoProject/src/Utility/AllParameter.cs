/*
 * Loads a servo parameter table from an XML stream into a dictionary keyed by serial number, and
 * answers lookups against that table. ReadAllParaXml deserializes the file into this same class
 * and converts each raw item into a RealParaItem; for each serial number it keeps the first item.
 * FindParam and FindRelatedSN also resolve serial numbers that are not keys. A request can be
 * split out of one stored parameter, either as a hex-digit field marked with '.' or as one word of
 * a '～' pair, or it can be combined from several stored parts. SplitParaItem and CombineParaItem
 * build these pieces. Several queries hide entries whose AdminType is not in the current project
 * manager's authority level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;
using ServoView;

namespace Servo.Project.Utility
{
    /// <summary>
    /// XmlSerializer fills only the public Name, FileVersion and Paras members from the file. The
    /// dictionary and flags below are private and are filled afterwards by ReadAllParaXml.
    /// </summary>
    [XmlRoot("AllXmlParameter")]
    public class AllParameter
    {
        public string Name { get; set; }
        public string FileVersion { get; set; }
        public enum ChangeState { RP, None, RST, RPRST }

        public List<XMLParaItem> Paras { get; set; }

        /// <summary>
        /// Returns the dictionary field itself rather than a copy, so changes made through it alter
        /// this table.
        /// </summary>
        public Dictionary<string, RealParaItem> GetParamsDic() { return ParamsDic; }

        /// <summary>
        /// Counts only entries whose AdminType is in the current authority level. The result can
        /// change when that level changes, even if the table does not.
        /// </summary>
        public int ParamCount => this.ParamsDic.Where(x => ServoView.ProjectManager.Instance.AuthorityLevel.Contains(x.Value.AdminType)).Count();

        /// <summary>
        /// 依据序号查找参数
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public RealParaItem FindParam(string serialNumber)
        {
            // Null or empty input returns null without logging. An exact key match is returned as
            // the stored object.
            if (string.IsNullOrEmpty(serialNumber)) { return null; }
            if (ParamsDic.ContainsKey(serialNumber)) { return ParamsDic[serialNumber]; }
            List<RealParaItem> items = new List<RealParaItem>();
            Dictionary<string, RealParaItem>.ValueCollection.Enumerator enumerator = ParamsDic.Values.GetEnumerator();
            for (int i = 0; i < ParamsDic.Keys.Count; i++)
            {
                // While ReadAllParaXml runs, the static LoadingFlag is set, so any non-exact
                // lookup returns null at once instead of scanning a half-filled table.
                if (LoadingFlag || !enumerator.MoveNext())
                {
                    return null;
                }

                RealParaItem item = enumerator.Current;
                // Split case: the request is part of a stored parameter. For example, request
                // "P0-45.0" contains stored "P0-45" and has '.' at index 5, or the request is one
                // half of a stored pair such as "P0-44～P0-45", which has '～' at index 5. The first
                // such entry wins.
                if (serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '.'
                    || item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '～')
                {
                    return SplitParaItem(item, serialNumber);
                }

                // Combine case: the stored entries are parts of the request. Request "P0-45"
                // collects "P0-45.0", "P0-45.1" and so on, and request "P0-44～P0-45" collects the
                // stored "P0-44" and "P0-45".
                if (item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '.'//合成时所有序号都带有'.'，不判断首末位
                    || serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '～')
                {
                    items.Add(item);
                }
            }

            // Parts arrive in dictionary enumeration order. CombineWordValue relies on that order
            // to tell the low word from the high word.
            if (items.Count != 0)
            {
                return CombineParaItem(items, serialNumber);
            }

            // An unknown serial number is logged and yields null, whereas FindRelatedSN throws.
            LogHelper.Error(Servo.Resources.Properties.Resources.ParameterNotExist + serialNumber);

            return null;
        }

        /// <summary>
        /// 重置变化标志
        /// </summary>
        public void ResetTag()
        {
            foreach (var item in ParamsDic.Values)
            {
                item.Changed = false;
            }
        }

        /// <summary>
        /// Returns the stored serial numbers behind a request, using the same two match rules as
        /// FindParam. An exact key returns just itself. A split match returns at once with the
        /// containing serial number and no authority check. Combine matches skip entries outside
        /// the authority level. It throws when nothing matches and does not check LoadingFlag.
        /// </summary>
        public List<string> FindRelatedSN(string serialNumber)
        {
            if (ParamsDic.ContainsKey(serialNumber))
            {
                return new List<string> { serialNumber };
            }

            var availables = new List<string>();
            foreach (var item in ParamsDic.Values)
            {
                if (serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '.'
                    || item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '～')
                {
                    availables.Add(item.SerialNumber);
                    return availables;
                }

                if (item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '.'//合成时所有序号都带有'.'，不判断首末位
                    || serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '～')
                {
                    if (!ServoView.ProjectManager.Instance.AuthorityLevel.Contains(item.AdminType))
                    {
                        continue;
                    }
                    availables.Add(item.SerialNumber);
                }
            }

            if (availables.Count != 0)
            {
                return availables;
            }

            throw new Exception(Servo.Resources.Properties.Resources.ParameterNotExist + serialNumber);
        }

        /// <summary>
        /// 分裂复合参数
        /// </summary>
        /// <param name="item"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        private static RealParaItem SplitParaItem(RealParaItem item, string serialNumber)
        {
            RealParaItem result = new RealParaItem
            {
                SerialNumber = serialNumber,
                ModbusAddress = item.ModbusAddress,
                IsReadOnly = item.IsReadOnly,
                IsHex = item.IsHex,
                IsUnsigned = item.IsUnsigned,
                ChangeState = item.ChangeState,
                Unit = item.Unit,
                Hide = item.Hide,
            };
            // Splits on both separators: "P0-45.1.2" gives ["P0-45","1","2"], "P0-45.0" gives
            // ["P0-45","0"], and a plain "P0-44" gives one element.
            var splitted = serialNumber.ToUpper().Split('.', '～');
            if (serialNumber.Contains("."))
            {
                // Field case: splitted[1] is the lowest hex digit and splitted[2], when present,
                // the highest. With one index the field is a single digit, so "P0-45.0" takes
                // digit 0 of the default, minimum and maximum.
                result.DefaultValue = SplitToBitValue(item.DefaultValue.ToString(), int.Parse(splitted[1]), splitted.Length > 2 ? int.Parse(splitted[2]) : int.Parse(splitted[1]));
                result.Min = SplitToBitValue(item.Min.ToString(), int.Parse(splitted[1]), splitted.Length > 2 ? int.Parse(splitted[2]) : int.Parse(splitted[1]));
                result.Max = SplitToBitValue(item.Max.ToString(), int.Parse(splitted[1]), splitted.Length > 2 ? int.Parse(splitted[2]) : int.Parse(splitted[1]));
            }
            else
            {
                //示例 P0-45.0～P0-44
                var childSerialSplit = item.SerialNumber.ToUpper().Split('.', '～');
                // Word case, e.g. request "P0-44" from stored "P0-44～P0-45". A request equal to
                // the first serial number of the pair gets the low word (index 0); any other gets
                // the high word.
                result.DefaultValue =
                    (int)SplitToWordValue(item.DefaultValue, item.IsHex, result.SerialNumber == childSerialSplit[0] ? 0 : 1);
                result.Min = SplitToWordValue(item.Min, item.IsHex, result.SerialNumber == childSerialSplit[0] ? 0 : 1);
                result.Max = SplitToWordValue(item.Max, item.IsHex, result.SerialNumber == childSerialSplit[0] ? 0 : 1);
            }

            if (splitted.Length <= 1)
            {
                return result;
            }

            // Bit position in 4-bit steps. "P0-45.1.2" gives StartBit 4 and BitLength (2-1+1)*4 =
            // 8. "P0-45.0" gives StartBit 0 and BitLength 4, because its second part is shorter
            // than the first. Two equal-length parts, as in a word pair, give StartBit 0 and
            // BitLength 32.
            result.StartBit = splitted.Length == 3 ? Convert.ToInt32(splitted[1]) * 4 :
                              splitted[1].Length < splitted[0].Length ? Convert.ToInt32(splitted[1]) * 4 : 0;
            result.BitLength = splitted.Length == 3 ? (Convert.ToInt32(splitted[2]) - Convert.ToInt32(splitted[1]) + 1) * 4 :
                               splitted[1].Length < splitted[0].Length ? 4 : 32;
            return result;
        }

        /// <summary>
        /// Extracts hex digits startIndex..endIndex, counted from the least significant digit, of a
        /// decimal string. For example, 4660 formats as "1234"; with indices 1 and 2 the substring
        /// starts at 4-2-1 = 1, reads "23" and returns 0x23 = 35. The value must parse as int.
        /// </summary>
        public static int SplitToBitValue(string value, int startIndex, int endIndex)
        {
            value = int.Parse(value).ToString("X4");
            return Convert.ToInt32(value.Substring(value.Length - endIndex - 1, endIndex - startIndex + 1), 16);
        }

        /// <summary>
        /// Index 0 selects the low word; any other index selects the high word. Hex values split at
        /// bit 16, so 0x00120034 gives 0x34 and 0x12. Decimal values split at 10000, so 123456789
        /// gives 6789 and 12345.
        /// </summary>
        public static long SplitToWordValue(long value, bool isHex, int index)
        {
            if (isHex)
            {
                return index == 0 ? value & 0xFFFF : (int)((value & 0xFFFF0000) >> 16) & 0xFFFF;
            }
            return index == 0 ? value % 10000 : value / 10000;

        }

        /// <summary>
        /// 合并分裂的参数
        /// </summary>
        /// <param name="items"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        private static RealParaItem CombineParaItem(List<RealParaItem> items, string serialNumber)
        {
            RealParaItem result = new RealParaItem
            {
                SerialNumber = serialNumber,
                ModbusAddress = items[0].ModbusAddress,
                IsReadOnly = items[0].IsReadOnly,
                IsHex = items[0].IsHex,
                IsUnsigned = items[0].IsUnsigned,
                ChangeState = items[0].ChangeState,
                Unit = items[0].Unit,
                Hide = items[0].Hide,
            };

            var splitted = serialNumber.ToUpper().Split('.', '～');
            // A request without '～' is combined from nibble fields; a request with '～' is combined
            // as a word pair.
            if (!serialNumber.Contains("～"))
            {
                CombineBitValue(items, result);
            }
            else
            {
                CombineWordValue(items, result);
            }

            // After CombineBitValue, a plain request such as "P0-45" returns here with StartBit 0
            // and BitLength 16.
            if (splitted.Length <= 1)
            {
                return result;
            }

            result.StartBit = splitted.Length == 3 ? Convert.ToInt32(splitted[1]) * 4 :
                              splitted[1].Length < splitted[0].Length ? Convert.ToInt32(splitted[1]) * 4 : 0;
            result.BitLength = splitted.Length == 3 ? (Convert.ToInt32(splitted[2]) - Convert.ToInt32(splitted[1]) + 1) * 4 :
                               splitted[1].Length < splitted[0].Length ? 4 : 32;

            return result;
        }

        /// <summary>
        /// ORs each part's default, minimum and maximum into the result at that part's own
        /// StartBit. For example, parts 4 at StartBit 0 and 3 at StartBit 4 give 0x34.
        /// </summary>
        private static void CombineBitValue(List<RealParaItem> items, RealParaItem combinedItem)
        {
            items.ForEach(item =>
            {
                combinedItem.DefaultValue |= item.DefaultValue << item.StartBit;
                combinedItem.Min |= item.Min << item.StartBit;
                combinedItem.Max |= item.Max << item.StartBit;
            });
            combinedItem.StartBit = 0;
            combinedItem.BitLength = 16;
        }

        /// <summary>
        /// Joins two words, with items[0] as the low word and items[1] as the high word.
        /// items[0].IsHex chooses between a 16-bit shift and a factor of 10000, so 6789 and 12345
        /// give 123456789. With fewer than two parts the values stay as constructed, and parts
        /// beyond the second are ignored.
        /// </summary>
        private static void CombineWordValue(List<RealParaItem> items, RealParaItem combinedItem)
        {
            if (items.Count < 2)
            {
                return;
            }
            combinedItem.DefaultValue = items[0].IsHex ? (items[1].DefaultValue << 16) | items[0].DefaultValue : items[1].DefaultValue * 10000 + items[0].DefaultValue;
            combinedItem.Min = items[0].IsHex ? (items[1].Min << 16) | items[0].Min : items[1].Min * 10000 + items[0].Min;
            combinedItem.Max = items[0].IsHex ? (items[1].Max << 16) | items[0].Max : items[1].Max * 10000 + items[0].Max;
        }

        /// <summary>
        /// Takes the first key that contains serial as a substring, in enumeration order, and wraps
        /// it with a one-element short array. Throws when no key matches.
        /// </summary>
        public ServoParaVal FindFirstParam(string serial)
        {
            var res = ParamsDic.Where(x => x.Key.Contains(serial));
            if (res != null && res.Count() > 0)
            {
                return new ServoParaVal(res.First().Key, new short[1]);
            }
            throw new Exception(Servo.Resources.Properties.Resources.ParameterNotExist + serial);
        }

        /// <summary>
        /// Same search as FindFirstParam, but returns an empty string instead of throwing.
        /// </summary>
        public string FindFirstSerial(string serial)
        {
            var res = ParamsDic.Where(x => x.Key.Contains(serial));
            if (res != null && res.Count() > 0)
            {
                return res.First().Key;
            }

            return string.Empty;
        }

        public bool IsExist(string serialNumber)
        {
            return ParamsDic.ContainsKey(serialNumber);
        }

        public List<RealParaItem> GetParamsByFitMode(int fit)
        {
            return ParamsDic.Values.Where(x => x.FitMode.Contains(fit) && ServoView.ProjectManager.Instance.AuthorityLevel.Contains(x.AdminType)).ToList();
        }

        private List<string> _alarmList = new List<string>();
        private Dictionary<string, RealParaItem> ParamsDic = new Dictionary<string, RealParaItem>();

        static List<string> strs = new List<string> { "P0-24", "P0-25", "P0-26", "P0-60", "P0-61", "P0-65", "P0-81", "P0-84", "P0-85" };

        /// <summary>
        /// Static, so it is shared by all instances: while any instance is loading, non-exact
        /// FindParam requests on every instance return null.
        /// </summary>
        private static bool LoadingFlag = false;

        /// <summary>
        /// 加载参数文件
        /// </summary>
        /// <param name="stream"></param>
        public void ReadAllParaXml(Stream stream)
        {
            LoadingFlag = true;
            // The table is emptied first, so if the stream yields no data the table stays empty.
            ParamsDic.Clear();
            // Returns fit mode 1 when the model name contains one of the listed substrings and the
            // serial number contains an entry of strs; otherwise returns the fit mode passed in.
            // Name is read at call time, so Name must be assigned from the file before the items
            // are converted.
            Func<string, int, int> func1 = (serial, axisFitMode) => ((Name.Contains("DM5F") || Name.Contains("DM5K") || Name.Contains("DM5C") || Name.Contains("DM6C_S")) &&
                                                                     strs.Exists(serial.Contains))
                ? 1
                : axisFitMode;

            // U1-00, U1-01 and U1-16 through U1-53: 40 serial numbers in all.
            _alarmList = new List<string> { "U1-00", "U1-01" };
            for (int ip = 16; ip < 54; ip++)
            {
                _alarmList.Add($"U1-{ip:D2}");
            }

            var paras = XmlHelper.LoadXml<AllParameter>(stream);
            if (paras != null)
            {
                Name = paras.Name;
                FileVersion = paras.FileVersion;
                paras.Paras.ForEach(x =>
                {
                    var p = x.ConvertParam(func1, _alarmList);
                    // Items that convert to null are dropped, and for a repeated serial number the
                    // first item wins.
                    if (p != null && !ParamsDic.ContainsKey(p.SerialNumber))
                    {
                        ParamsDic.Add(p.SerialNumber, p);
                    }
                });
            }
            LoadingFlag = false;
        }

        /// <summary>
        /// Adds only serial numbers not yet present; existing entries are never replaced.
        /// </summary>
        public void AddRange(List<RealParaItem> list)
        {
            list.ForEach(x =>
            {
                if (!ParamsDic.ContainsKey(x.SerialNumber))
                {
                    ParamsDic.Add(x.SerialNumber, x);
                }
            });
        }

        public void Clear()
        {
            ParamsDic.Clear();
        }
    }
}
