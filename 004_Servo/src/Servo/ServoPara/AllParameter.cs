/*
 * Loads the servo's parameter table from an XML library and turns each raw XMLParaItem into a
 * RealParaItem with parsed numbers, a Modbus address, combo-box options, a nibble-based bit range
 * and fit modes. AllParameter.ReadAllParaXml drives this: AllXmlParameter deserializes the file,
 * then ConvertParam runs on every entry and the results are kept in _paras in file order. Lookups
 * resolve a serial number by exact match first, then by deriving an item on the fly: a bit field
 * such as U2-05.1 is cut out of its stored word, stored bit fields are merged back into a word,
 * and two 16-bit words joined by ～ are split or combined. Names, units and option text are chosen
 * from Lang.Nation at load time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using CommonLib;
using Servo.ServoAndMotorInfo;
using SFCModule.Utility;

namespace Servo.ServoPara
{
    /// <summary>
    /// 参数设定页面的名称定义
    /// </summary>
    public class XMLParaItem
    {       
        /// <summary>
        /// 伺服上的序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 参数名（中）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参数名（英）
        /// </summary>
        public string Name_En { get; set; }

        /// <summary>
        /// 参数注释（中）
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参数注释（英）
        /// </summary>
        public string Description_En { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 参数默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 是否是十六进制
        /// </summary>
        public bool IsHex { get; set; }

        /// <summary>
        /// 是否是无符号数
        /// </summary>
        public bool IsUnsigned { get; set; }

        /// <summary>
        /// 参数是否可读写
        /// true表示可读可写
        /// false表示只读
        /// </summary>
        public bool IsWR { get; set; }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool Hide { get; set; }

        /// <summary>
        /// 参数的最小值
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// 参数的最大值
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// 复选框的信息
        /// </summary>
        public string ComBoxName { get; set; }

        /// <summary>
        /// 复选框的信息(英）
        /// </summary>
        public string ComBoxName_En { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int ChangeState { get; set; }

        /// <summary>
        /// 适配模式
        /// </summary>
        public string FitMode { get; set; }

        /// <summary>
        /// 转换到实际的产品参数
        /// </summary>
        /// <returns></returns>
        public RealParaItem ConvertParam()
        {
            // Chinese text is used only when Lang.Nation is zh-CHS. A unit containing a line break
            // after its first character is split in two, with the second half used for en and the
            // first half otherwise. Hex entries are parsed in base 16, so a Max of FFFF becomes
            // 65535; decimal entries go through Convert.ToInt32, and a null string yields 0.
            RealParaItem param = new RealParaItem
            {
                SerialNumber = SerialNumber.Replace("~", "～"),
                Name = Lang.Nation == "zh-CHS" ? Name : Name_En,
                Unit = (Unit == null) ? "-" : (Unit.IndexOf("\n") > 0) ? ((Lang.Nation == "en") ? Unit.Split('\n')[1] : Unit.Split('\n')[0]) : Unit,
                DefaultValue = IsHex ? Convert.ToInt32(DefaultValue, 16) : Convert.ToInt32(DefaultValue),
                Min = IsHex ? Convert.ToInt32(Min, 16) : Convert.ToInt32(Min),
                Max = IsHex ? Convert.ToInt32(Max, 16) : Convert.ToInt32(Max),
                IsHex = IsHex,
                IsUnsigned = IsUnsigned,
                ChangeState = ChangeState,
                IsWR = IsWR,
                Hide = Hide                
            };
            // The helpers run after the initializer because they write into the new item.
            // GetStartBitAndLength reads item.SerialNumber, which already holds the full-width ～
            // set above.
            GetDescription(param);
            GetAddress(param);
            GetComboxStruct(param);
            GetStartBitAndLength(param);
            GetFitMod(param);
            return param;
        }

        /// <summary>
        /// The text is built as the translated 注释： prefix followed by the language's lines rejoined
        /// with CRLF. When Description is null, the item's Description stays null even for English.
        /// </summary>
        void GetDescription(RealParaItem item)
        {
            if (Description == null) return;
            string[] temp2 = (Lang.Nation == "zh-CHS") ? Description.Split('\n') : Description_En.Split('\n');
            item.Description = Lang.Tr("注释：");
            item.Description += string.Join("\r\n", temp2);
        }

        /// <summary>
        /// The high byte is a class digit for the leading letter (P 0, U 1, F 2; any other letter
        /// adds nothing) followed by the second character, read together as hex. The low byte is
        /// the number after the dash, read as decimal. U2-05.0 gives 0x12 and 5, so 0x1205; P0-59
        /// gives 0x00 and 59, so 0x003B.
        /// </summary>
        void GetAddress(RealParaItem item)
        {
            string addressString = "";
            switch (SerialNumber[0])
            {
                case 'P':
                    addressString = "0";
                    break;
                case 'U':
                    addressString = "1";
                    break;
                case 'F':
                    addressString = "2";
                    break;
            }
            addressString += SerialNumber[1];

            ushort address = Convert.ToByte(addressString, 16);
            address <<= 8;

            // Three digits are taken when the sixth character is neither . nor ～, so P0-100 uses
            // 100 (0x64) while U2-05.0 uses 05. Because the value passes through Convert.ToByte, a
            // number above 255 throws.
            var strValue = SerialNumber.Length > 5 && SerialNumber.Substring(5, 1) != "." && SerialNumber.Substring(5, 1) != "～" ? Convert.ToString(Convert.ToUInt32(SerialNumber.Substring(3, 3)), 16) : Convert.ToString(Convert.ToUInt32(SerialNumber.Substring(3, 2)), 16);
            address += Convert.ToByte(strValue, 16);
            item.ModbusAddress = address;
        }

        /// <summary>
        /// Turns the option text into Items, one line per option with the value first. After spaces
        /// are removed, 1:正转 yields value 1 with the text 1:正转. A text with a single line produces
        /// no options, and the first empty line ends the list, so later lines are left out.
        /// </summary>
        void GetComboxStruct(RealParaItem item)
        {
            if (ComBoxName == null)
                return;

            string[] valueAndNameStr = (Lang.Nation == "zh-CHS") ? ComBoxName.Split('\n') : ComBoxName_En.Split('\n');

            if (valueAndNameStr.Length <= 1)
                return;

            item.Items.Clear();

            for (int j = 0; j < valueAndNameStr.Length; j++)
            {
                valueAndNameStr[j] = valueAndNameStr[j].Replace(" ", "");
                if (valueAndNameStr[j] == "")
                    return;

                var str = valueAndNameStr[j];
                // A separator counts only if at least one character comes before it. A line such
                // as -1 therefore has no separator and is parsed whole as -1 instead of being
                // split at its minus sign.
                var index = str.IndexOfAny(new[] { '-', '：', ':' });
                var value = index > 0 ? (str.Substring(0, 1) != "\n" ? (IsHex ? Convert.ToInt32(str.Substring(0, index), 16) : Convert.ToInt32(str.Substring(0, index))) : (IsHex ? Convert.ToInt32(str.Substring(1, index - 1), 16) : Convert.ToInt32(str.Substring(1, index - 1)))) : (str.Substring(0, 1) != "\n" ? (IsHex ? Convert.ToInt32(str, 16) : Convert.ToInt32(str)) : (IsHex ? Convert.ToInt32(str.Substring(1, str.Length - 1), 16) : Convert.ToInt32(str.Substring(1, str.Length - 1))));
                item.Items.Add(new ItemStruct(str, value));
            }
        }

        /// <summary>
        /// Works in 4-bit steps, with the digits after the dot naming nibbles. U2-05.1 gives
        /// StartBit 4 and BitLength 4. A name with three parts, start 1 and end 2, gives start 4
        /// and length (2-1+1)*4 = 8. A ～ pair whose second part is not shorter, like U0-57～U0-60,
        /// gives 0 and 32. A plain name leaves both at 0.
        /// </summary>
        void GetStartBitAndLength(RealParaItem item)
        {
            if (SerialNumber.Contains("~"))
            {
                item.SerialNumber = SerialNumber.Replace("~", "～");
            }
            {
                string[] sn = item.SerialNumber.ToUpper().Split('.', '～');
                if (sn.Length > 1)
                {
                    item.StartBit = sn.Length == 3 ? (Convert.ToInt32(sn[1])) * 4 : sn[1].Length < sn[0].Length ? (Convert.ToInt32(sn[1])) * 4 : 0;
                    item.BitLength = sn.Length == 3 ? (Convert.ToInt32(sn[2]) - Convert.ToInt32(sn[1]) + 1) * 4 : sn[1].Length < sn[0].Length ? 4 : 32;
                }
                // The U0-57～U0-60 pair is widened to four words (64 bits), which the list Read in
                // ServoComm expands into four consecutive addresses.
                if (sn[0] == "U0-57" && sn[1] == "U0-60")
                {
                    item.StartBit = 0;
                    item.BitLength = 64;
                }
            }
        }

        /// <summary>
        /// Parses a |-separated list of mode numbers and drops any piece that is not an integer, so
        /// 0|2|x gives [0, 2]. SerNumber(int) filters on these numbers.
        /// </summary>
        void GetFitMod(RealParaItem item)
        {
            if (FitMode == null)
            {
                return;
            }
            var modes = FitMode;
            foreach (var str in modes.Split('|'))
            {
                int result;
                if (int.TryParse(str, out result))
                {
                    item.FitMode.Add(result);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the XML library file and serves as the deserialization target; its entries stay as
    /// strings until ConvertParam runs.
    /// </summary>
    public class AllXmlParameter
    {
        /// <summary>
        /// 产品名字
        /// </summary>
        public string Name { get; set; }        

        [XmlArrayItem(typeof(XMLParaItem))]
        public List<XMLParaItem> Paras = new List<XMLParaItem>();
        /// <summary>
        /// 伺服固件版本
        /// </summary>
        public string FileVersion { get; set; }

        public void ReadAllParaXml(string fileName)
        {
            object temp = this;
            // ReadLib fills temp through the ref parameter, and the fields are read back from temp
            // after the call, which covers ReadLib replacing the object. A false result is
            // reported as no configuration file found for this model.
            if (!Project.ReadLib(ref temp, fileName))
            {
                throw new Exception(Lang.Tr("没有找到该机型的配置文件！"));
            }
            Name = ((AllXmlParameter)temp).Name;
            FileVersion = ((AllXmlParameter)temp).FileVersion;
            Paras = ((AllXmlParameter)temp).Paras;
        }
    }

    /// <summary>
    /// Runtime form of a parameter, holding numeric limits, a Modbus address and a bit range. It is
    /// either converted from XML or derived by AllParameter for bit fields and word pairs.
    /// </summary>
    public class RealParaItem
    {
        /// <summary>
        /// 伺服上序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 中文名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参数单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public int DefaultValue { get; set; }

        /// <summary>
        /// 是否为16进制
        /// </summary>
        public bool IsHex { get; set; }

        /// <summary>
        /// 参数是否可以进行读写
        /// </summary>
        public bool IsWR { get; set; }

        /// <summary>
        /// 是否是无符号数
        /// </summary>
        public bool IsUnsigned { get; set; }

        /// <summary>
        /// 参数最小值
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// 参数最大值
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// 状态 命令参数 1 不保存RAM
        /// </summary>
        public int ChangeState { get; set; }

        /// <summary>
        /// Modbus地址
        /// 计算方式：（16 进制）
        /// （1）第一位代表 P 参数以外为 1
        /// （2）第二位代表参数的第二位，例如 P0-59 的第二位为0
        /// （3）后面四位直接四舍五入取整即可。
        /// 正确地址：10002  （16进制）
        /// </summary>
        public ushort ModbusAddress { get; set; }

        /// <summary>
        /// 启示位
        /// </summary>
        public int StartBit { get; set; }

        /// <summary>
        /// 位长度
        /// </summary>
        public int BitLength { get; set; }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool Hide { get; set; }

        /// <summary>
        /// 存放参数相关的信息
        /// </summary>
        public List<ItemStruct> Items = new List<ItemStruct>();
          
        /// <summary>
        /// 适配模式
        /// </summary>
        public List<int> FitMode = new List<int>();

        /// <summary>
        /// 参数名颜色
        /// </summary>
        /// <returns></returns>
        public Color ChangeStateColor()
        {
            // The cases follow the ChangeState values, which line up with AllParameter.ChangeState
            // (RP 0, None 1, RST 2, RPRST 3). For 2 the colour depends on
            // ServoInformation.JudgeNewStatusShow, and any unknown value falls back to white.
            switch (ChangeState)
            {
                //静态参数
                case 1:
                    return Color.White;
                //RP参数
                case 0:
                    return Color.Moccasin;
                //RST
                case 2:
                    return ServoInformation.JudgeNewStatusShow() ? Color.Thistle : Color.LightPink;
                //RPRST
                case 3:
                    return Color.LightPink;
                default:
                    return Color.White;
            }
        }
    }

    /// <summary>
    /// 产品所有参数
    /// </summary>
    public class AllParameter
    {
        /// <summary>
        /// Holds the converted items in file order and is filled only by ReadAllParaXml. Lookups
        /// that take the first match depend on this order.
        /// </summary>
        readonly List<RealParaItem> _paras = new List<RealParaItem>();

        /// <summary>
        /// 产品名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 伺服固件版本
        /// </summary>
        public string FileVersion { get; set; }

        public enum ChangeState
        {
            RP,
            None,
            RST,
            RPRST
        }

        /// <summary>
        /// 查找参数
        /// 增加查找组合位参数的功能，可以使用“～”符号，组合两个组合位参数，如：“U2-05.0～U2-05.3"
        /// </summary>
        /// <param name="serialNumber">参数的序列号</param>
        /// <returns></returns>
        public RealParaItem FindParam(string serialNumber)
        {
            // An exact match wins before any derived lookup is tried.
            foreach (var item in _paras)
            {
                if (item.SerialNumber == serialNumber)
                {                    
                    return item;                    
                }
            }
            if (ContainsParamName(serialNumber))
            {
                var tempList = new List<RealParaItem>();
                foreach (var item in _paras)
                {
                    // In the first case an item is cut out and returned at once. The query is
                    // either a bit field of a stored word (query U2-05.1, stored U2-05) or one
                    // word of a stored ～ pair. It returns on the first such item in _paras, so
                    // this case pre-empts any pieces already collected.
                    if (((serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '.') || (item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '～')))
                    {
                        return SplitParaItem(item, serialNumber);
                    }
                    // The second case gathers the stored pieces of the query. These are bit fields
                    // of the queried word (stored U2-05.0 to U2-05.3 for query U2-05) or the words
                    // named in a queried ～ pair, and they are merged after the loop.
                    if ((item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '.') || (serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '～'))
                    {
                        tempList.Add(item);
                    }
                }
                if (tempList.Count != 0)
                {
                    return CombineParaItem(tempList, serialNumber);
                }
            }
            throw new Exception(Lang.Tr("找不到参数：") + serialNumber);
        }

        /// <summary>
        /// Resolves a query the same way FindParam does but returns the stored serial numbers it
        /// would use. That is the exact name, the single word containing the query's bits, or every
        /// piece that would be combined.
        /// </summary>
        public List<string> FindRelatedSN(string serialNumber)
        {
            List<string> serialNumbers = new List<string>();
            foreach (var item in _paras)
            {
                if (item.SerialNumber == serialNumber)
                {
                    serialNumbers.Add(item.SerialNumber);                    
                    return serialNumbers;
                }
            }
            if (ContainsParamName(serialNumber))
            {
                foreach (var item in _paras)
                {
                    if (((serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '.') || (item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '～')))
                    {
                        serialNumbers.Add(item.SerialNumber);
                        return serialNumbers;
                    }
                    if ((item.SerialNumber.Contains(serialNumber) && item.SerialNumber[5] == '.') || (serialNumber.Contains(item.SerialNumber) && serialNumber[5] == '～'))
                    {
                        serialNumbers.Add(item.SerialNumber);
                    }
                }
                if (serialNumbers.Count != 0)
                    return serialNumbers;
            }
            throw new Exception(Lang.Tr("找不到参数：") + serialNumber);
        }

        /// <summary>
        /// 找到相似的参数
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public bool ContainsParamName(string serialNumber)
        {
            // Checks whether another stored name contains the query or is contained in it. The
            // longer name must have a non-digit at index 5, so P0-10 is not matched against
            // P0-100.
            foreach (var item in _paras)
            {
                if (item.SerialNumber != serialNumber){
                    if (item.SerialNumber.Contains(serialNumber) && !char.IsNumber(item.SerialNumber[5]))
                        return true;
                    if (serialNumber.Contains(item.SerialNumber) && !char.IsNumber(serialNumber[5]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Derives an item for part of a stored one. Only the address, access flags, change state
        /// and unit are copied, so the result has no name, description, combo items or fit modes.
        /// </summary>
        static RealParaItem SplitParaItem(RealParaItem item, string serialNumber)
        {
            RealParaItem newItem = new RealParaItem
            {
                SerialNumber = serialNumber,
                ModbusAddress = item.ModbusAddress,
                IsWR = item.IsWR,
                IsHex = item.IsHex,
                IsUnsigned = item.IsUnsigned,
                ChangeState = item.ChangeState,
                Unit = item.Unit
            };
            string[] newSn = serialNumber.ToUpper().Split('.', '～');
            if (serialNumber.Contains("."))
            {                
                // For a bit query, each limit is cut out nibble by nibble. A single digit such as
                // .1 is used as both start and end.
                newItem.DefaultValue = SplitToBitValue(item.DefaultValue.ToString(), int.Parse(newSn[1]), newSn.Length > 2 ? int.Parse(newSn[2]) : int.Parse(newSn[1]));
                newItem.Min = SplitToBitValue(item.Min.ToString(), int.Parse(newSn[1]), newSn.Length > 2 ? int.Parse(newSn[2]) : int.Parse(newSn[1]));
                newItem.Max = SplitToBitValue(item.Max.ToString(), int.Parse(newSn[1]), newSn.Length > 2 ? int.Parse(newSn[2]) : int.Parse(newSn[1]));
            }
            else
            {
                string[] sn = item.SerialNumber.ToUpper().Split('.','～');                
                // For a word query, index 0 is chosen when the query equals the first name of the
                // stored pair; otherwise the second word is taken.
                newItem.DefaultValue = SplitToWordValue(item.DefaultValue, item.IsHex, newItem.SerialNumber == sn[0] ? 0 : 1);
                newItem.Min = SplitToWordValue(item.Min, item.IsHex, newItem.SerialNumber == sn[0] ? 0 : 1);
                newItem.Max = SplitToWordValue(item.Max, item.IsHex, newItem.SerialNumber == sn[0] ? 0 : 1);
            }
            // StartBit and BitLength follow the same nibble rules as GetStartBitAndLength, applied
            // to the query name.
            if (newSn.Length > 1)
            {
                newItem.StartBit = newSn.Length == 3 ? (Convert.ToInt32(newSn[1])) * 4 : newSn[1].Length < newSn[0].Length ? (Convert.ToInt32(newSn[1])) * 4 : 0;
                newItem.BitLength = newSn.Length == 3 ? (Convert.ToInt32(newSn[2]) - Convert.ToInt32(newSn[1]) + 1) * 4 : newSn[1].Length < newSn[0].Length ? 4 : 32;
            }
            return newItem;
        }

        /// <summary>
        /// Formats the value as at least four upper-case hex digits and takes nibbles startIndex
        /// through endIndex, counted from the right. For example, 4660 is 1234 in hex, and start 1,
        /// end 2 takes 23, returning 0x23 = 35.
        /// </summary>
        public static int SplitToBitValue(string value, int startIndex, int endIndex)
        {
            value = Int32.Parse(value).ToString("X" + 4);
            string str = value.Substring(value.Length - endIndex - 1, endIndex - startIndex + 1);
            var num = Convert.ToInt32(str, 16);
            return num;
        }

        /// <summary>
        /// Does the inverse of CombineWordValue. Decimal parameters are packed as high*10000 + low,
        /// so 51234 splits into 1234 (index 0) and 5. Hex parameters are split at bit 16, so
        /// 0x51234 gives 0x1234 and 0x5.
        /// </summary>
        public static int SplitToWordValue(int value, bool isHex, int index)
        {
            if (!isHex)
            {
                switch (index)
                {
                    case 0:
                        return value % 10000;
                    default:
                        return value / 10000;
                }              
            }
            switch (index)
            {
                case 0:
                    return value & 0xffff;
                default:
                    // The final & 0xffff keeps the result between 0 and 65535 even when the input
                    // is negative.
                    return ((int)(((uint)(value & 0xffff0000))) >> 16) & 0xffff;
            }                   
        }

        /// <summary>
        /// Builds one item from the collected pieces, taking address, flags, state and unit from
        /// the first. A name containing ～ is treated as a word pair, and any other name as a set of
        /// nibble fields.
        /// </summary>
        static RealParaItem CombineParaItem(List<RealParaItem> items, string serialNumber)
        {
            RealParaItem newParam = new RealParaItem
            {
                SerialNumber = serialNumber,
                ModbusAddress = items[0].ModbusAddress,
                IsWR = items[0].IsWR,
                IsHex = items[0].IsHex,
                IsUnsigned = items[0].IsUnsigned,
                ChangeState = items[0].ChangeState,
                Unit = items[0].Unit
            };
            var newSn = serialNumber.ToUpper().Split('.', '～');
            if (!serialNumber.Contains("～"))                               
            {                
                CombineBitValue(items, newParam);
            }
            else
            {                
                CombineWordValue(items, newParam);
            }
            if (newSn.Length > 1)
            {
                newParam.StartBit = newSn.Length == 3 ? (Convert.ToInt32(newSn[1])) * 4 : newSn[1].Length < newSn[0].Length ? (Convert.ToInt32(newSn[1])) * 4 : 0;
                newParam.BitLength = newSn.Length == 3 ? (Convert.ToInt32(newSn[2]) - Convert.ToInt32(newSn[1]) + 1) * 4 : newSn[1].Length < newSn[0].Length ? 4 : 32;
            }
            return newParam;
        }

        /// <summary>
        /// ORs each piece in at its own StartBit. Max is then padded by setting every nibble from
        /// the end of the last piece up to bit 16 to F. If the last piece ends at bit 8, Max gains
        /// 0xFF00.
        /// </summary>
        static void CombineBitValue(List<RealParaItem> items, RealParaItem combinedItem)
        {
            items.ForEach(item =>
            {
                combinedItem.DefaultValue = combinedItem.DefaultValue | item.DefaultValue << item.StartBit;
                combinedItem.Min = combinedItem.Min | item.Min << item.StartBit;
                combinedItem.Max = combinedItem.Max | item.Max << item.StartBit;
            });
            for (int i = items[items.Count - 1].StartBit + items[items.Count - 1].BitLength; i < 16; i += 4)
            {
                combinedItem.Max = combinedItem.Max | 15 << i;
            }
        }

        /// <summary>
        /// items[0] is taken as the low word and items[1] as the high word, in _paras order, so at
        /// least two pieces are needed. Decimal: low 1234 and high 5 give 51234. Hex: 0x1234 and
        /// 0x5 give 0x51234.
        /// </summary>
        static void CombineWordValue(List<RealParaItem> items, RealParaItem combinedItem)
        {
            combinedItem.DefaultValue = items[0].IsHex ? items[1].DefaultValue << 16 | items[0].DefaultValue : items[1].DefaultValue * 10000 + items[0].DefaultValue;
            combinedItem.Min = items[0].IsHex ? items[1].Min << 16 | items[0].Min : items[1].Min * 10000 + items[0].Min;
            combinedItem.Max = items[0].IsHex ? items[1].Max << 16 | items[0].Max : items[1].Max * 10000 + items[0].Max;                        
        }

        /// <summary>
        /// 查找第一个与 serial 相似的参数
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public ServoParaVal FindFirstParam(string serial)
        {
            // Matches any name containing the text, in load order, so P0-1 would match P0-10 if
            // that is stored first. The returned value is 0.
            var index = _paras.FindIndex(item => item.SerialNumber.Contains(serial));
            if (index == -1)
            {
                throw new Exception(Lang.Tr("找不到参数：") + serial);
            }
            return new ServoParaVal(_paras[index].SerialNumber, 0);
        }

        /// <summary>
        /// Runs the same search as FindFirstParam but returns an empty string instead of throwing.
        /// </summary>
        public string FindFirstSerial(string serial)
        {
            var index = _paras.FindIndex(item => item.SerialNumber.Contains(serial));
            return index != -1 ? _paras[index].SerialNumber : string.Empty;
        }

        public bool IsExist(string serialNumber)
        {
            return _paras.Exists(p => p.SerialNumber == serialNumber);
        }

        /// <summary>
        /// 筛选参数集合（首字母分类）
        /// </summary>
        /// <param name="serialHead"></param>
        /// <returns></returns>
        public List<ServoParaVal> SerNumber(char serialHead)
        {
            List<ServoParaVal> sequence = new List<ServoParaVal>();
            // Lists non-hidden parameters whose first letter is serialHead, each with value 0.
            _paras.FindAll(item => item.SerialNumber[0] == serialHead && !item.Hide).ForEach(name => sequence.Add(new ServoParaVal(name.SerialNumber, 0)));
            return sequence;
        }

	    /// <summary>
        /// 筛选参数集合（传入带有组合位的参数）
	    /// </summary>
	    /// <param name="serialHead">带有组合位的字符串</param>
        /// <returns></returns>
        public List<string> SerNumber(string serialHead)
        {
            // Substring filter, so U2-05 returns every non-hidden name containing it, such as
            // U2-05 and U2-05.1.
            var sequence = _paras.FindAll(item => item.SerialNumber.Contains(serialHead) && !item.Hide);
		    if (sequence.Count != 0)
		    {
			    return sequence.ConvertAll(name => name.SerialNumber);
		    } 
		    return new List<string>();		 
        }

        /// <summary>
        /// 筛选参数集合（传入适配模式）
        /// </summary>
        /// <param name="fitMode">传入的适配模式</param>
        /// <returns></returns>
        public List<string> SerNumber(int fitMode)
        {
            // Matches against the mode numbers parsed by GetFitMod.
            var sequence = _paras.FindAll(item => item.FitMode.Contains(fitMode) && !item.Hide);
            if (sequence.Count != 0)
            {
                return sequence.ConvertAll(name => name.SerialNumber);
            }
            return new List<string>();                        
        }

        /// <summary>
        /// 读取xml文件中的所有伺服参数
        /// </summary>
        /// <param name="fileName"></param>
        public void ReadAllParaXml(string fileName)        
        {
            // The table is cleared before reading. If the file cannot be read, the table is left
            // empty; if an entry fails to convert, it holds only the entries converted before it.
            _paras.Clear();
            AllXmlParameter temp = new AllXmlParameter();
            temp.ReadAllParaXml(fileName);          
            Name = temp.Name;
            FileVersion = temp.FileVersion;
            foreach (var item in temp.Paras)
            {
                _paras.Add(item.ConvertParam());
            }
        }
    }
}
