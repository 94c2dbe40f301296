/*
 * Holds CANopen PDO definitions loaded from XML and turns them into parameter items, per-slave
 * configurations and bus writes. CANOpenInfo.ReadFile fills and localizes the receive, transmit
 * and system PDO lists that the lookups and ConvertRealParaItems read. CanOpenConfigInfo.Init
 * takes a snapshot of one slave's values for every PDO entry into PdoConfig and PdoParameter
 * objects. Check validates the mappings, Read refreshes the values from the device, and Write
 * sends them between two writes to object 9A9B:00. Values travel as short arrays wrapped in
 * ServoParaVal, keyed by the "#xIndex:SubIndex" text.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.Serialization;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Project.Config;
using Servo.Project.Utility.Enums;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;
using ServoView;

namespace Servo.Project.Utility
{
    [Serializable]
    public class CANOpenInfo
    {
        public PdoParams RxPdos;
        public PdoParams TxPdos;
        public PdoParams SysPdos;
        public PdoObjectDic PdoObjectTable;
        /// <summary>
        /// 读取配置文件
        /// </summary>
        public void ReadFile()
        {
            // Loads from its own file, not from the zip library.
            var canOpenInfo = XmlHelper.LoadXml<CANOpenInfo>(ConstValue.CANOpenInfoFile);
            if (canOpenInfo == null)
            {
                // On a failed load every field keeps its previous value, which is null on the
                // first call.
                return;
            }
            
            RxPdos = canOpenInfo.RxPdos;
            TxPdos = canOpenInfo.TxPdos;
            SysPdos = canOpenInfo.SysPdos;
            PdoObjectTable = canOpenInfo.PdoObjectTable;
            // Each call loads fresh objects, so ReInit localizes and prefixes each entry name
            // exactly once per load.
            RxPdos.ForEach(p=>p.ReInit());
            TxPdos.ForEach(p=>p.ReInit());
            SysPdos.ForEach(p=>p.ReInit());
            // Object table names are replaced in place by their localized text.
            PdoObjectTable.ForEach(t=>t.Name=LanguageManager.Instance.GetResoucesString(t.Name));
        }

        /// <summary>
        /// Finds the first entry across receive, transmit and system PDOs whose ShowIndex equals
        /// str, for example "#x6040:00". The combined list is rebuilt on every call.
        /// </summary>
        internal bool GetEntryInfo(string str, out EntryInfo entryInfo)
        {
            entryInfo = null;
            var lst = GetAllEntryInfo();
            var index = lst.FindIndex(e => e.ShowIndex.Equals(str));
            if (index != -1)
            {
                entryInfo = lst[index];
            }

            return index != -1;
        }

        /// <summary>
        /// Returns the Index of the first receive PDO, then transmit PDO, holding the named entry.
        /// System PDOs are not searched, and "" means not found.
        /// </summary>
        internal string GetEntryIndex(string entryName)
        {
            var index = this.RxPdos.FindIndex(p => p.Entrys.Exists(e => e.ShowIndex == entryName));
            if (index != -1)
            {
                return RxPdos[index].Index;
            }

            index = this.TxPdos.FindIndex(p => p.Entrys.Exists(e => e.ShowIndex == entryName));
            if (index != -1)
            {
                return TxPdos[index].Index;
            }

            return "";
        }

        /// <summary>
        /// Concatenates receive, transmit and system entries in that order, so on duplicate indexes
        /// a receive entry wins in GetEntryInfo.
        /// </summary>
        private List<EntryInfo> GetAllEntryInfo()
        {
            List<EntryInfo> tmp = new List<EntryInfo>();
            Action<PdoParams> convertPdoEntry = pdos =>
            { 
                pdos.ForEach(pdo => { tmp.AddRange(pdo.Entrys); });
            };
            convertPdoEntry(RxPdos);
            convertPdoEntry(TxPdos);
            convertPdoEntry(SysPdos);
            return tmp;
        }

        /// <summary>
        /// Turns every entry into a RealParaItem of type CanOpen marked as modified (ChangeState
        /// 2), then appends one fixed item for 9A9B:00. Null lists, null PDOs and empty entry lists
        /// are skipped.
        /// </summary>
        internal List<RealParaItem> ConvertRealParaItems()
        {
            List<RealParaItem> tmp = new List<RealParaItem>();
            Action<PdoParams> convertPdoEntry = pdos =>
            {
                if (pdos == null || pdos.Count == 0)
                {
                    return;
                }
                pdos.ForEach(pdo =>
                {
                    if (pdo == null || pdo.Entrys?.Count == 0)
                    {
                        return;
                    }
                    pdo.Entrys.ForEach(e =>
                    {
                        if (e == null)
                        {
                            return;
                        }
                        // Default, Min and Max are parsed here, in base 16 when IsHex; malformed
                        // text makes Convert throw.
                        RealParaItem realPara = new RealParaItem()
                        {
                            // 1. Servo.Param.SN 参数编码
                            SerialNumber = e.ShowIndex,
                            // 2. Servo.Param.Name 参数名称
                            Name = e.Name,
                            // 3. 参数描述
                            Description = "",
                            // 4. 单位
                            Unit = e.Unit,
                            // 5. 默认值
                            DefaultValue = e.Default,
                            // 6. 值类型，0：10进制， 1：16进制
                            IsHex = e.IsHex,
                            // 7. 数值类型，true：无符号整数， 1：有（符）号整数
                            IsUnsigned = e.IsUnsigned,
                            // 8. 可读写属性，true：只读， 0：读写
                            IsReadOnly = e.IsReadonly,
                            // 9. 下限
                            Min = e.Min,
                            // 10. 上限
                            Max = e.Max,
                            // 11. 数据修改状态， 0：刷新过程中，1：读取未修改， 2：已修改
                            ChangeState = 2,
                            // 12. 按照适用轴模式分类，0：全部显示， 1：速度模式， 2：位置模式， 3：速度模式，4：转矩模式，5：位置模式-点动等 4中
                            FitMode = new List<int>(),
                            // 13. 对应modbus地址
                            ModbusAddress = 0,
                            // 14. 数据开始位
                            StartBit = 0,
                            // 15. 数据长度
                            BitLength = 0,
                            // 16. 是否隐藏显示，默认false
                            Hide = false,
                            // 17. 输入项， x：num ，YMax，FMax，TMax
                            Items = new List<ItemStruct>(),
                            // 18. 轴适用模式 交集
                            AxisFitMode = 0,

                            Type = ParameterType.CanOpen
                        };
                        tmp.Add(realPara);
                    });
                });
            };
            convertPdoEntry(RxPdos);
            convertPdoEntry(TxPdos);
            convertPdoEntry(SysPdos);
            // This fixed item is the unsigned 0..0xFFFF object that CanOpenConfigInfo.Write writes
            // before and after configuring; it is marked as read but not modified.
            tmp.Add(new RealParaItem
            {
                        // 1. Servo.Param.SN 参数编码
                        SerialNumber = "#x9A9B:00",
                        // 2. Servo.Param.Name 参数名称
                        Name = "",
                        // 3. 参数描述
                        Description = "",
                        // 4. 单位
                        Unit = "",
                        // 5. 默认值
                        DefaultValue = 0,
                        // 6. 值类型，0：10进制， 1：16进制
                        IsHex = false,
                        // 7. 数值类型，true：无符号整数， 1：有（符）号整数
                        IsUnsigned = true,
                        // 8. 可读写属性，true：只读， 0：读写
                        IsReadOnly = false,
                        // 9. 下限
                        Min = 0,
                        // 10. 上限
                        Max = 0xFFFF,
                        // 11. 数据修改状态， 0：刷新过程中，1：读取未修改， 2：已修改
                        ChangeState = 1,
                        // 12. 按照适用轴模式分类，0：全部显示， 1：速度模式， 2：位置模式， 3：速度模式，4：转矩模式，5：位置模式-点动等 4中
                        FitMode = new List<int>(),
                        // 13. 对应modbus地址
                        ModbusAddress = 0,
                        // 14. 数据开始位
                        StartBit = 0,
                        // 15. 数据长度
                        BitLength = 0,
                        // 16. 是否隐藏显示，默认false
                        Hide = false,
                        // 17. 输入项， x：num ，YMax，FMax，TMax
                        Items = new List<ItemStruct>(),
                        // 18. 轴适用模式 交集
                        AxisFitMode = 0,

                        Type = ParameterType.CanOpen
                    });
            return tmp;
        }
    }

    public class PdoParams : List<PdoInfo>
    {
        public PdoParams()
        {
        }

        public PdoParams(IEnumerable<PdoInfo> collection) : base(collection)
        {
        }
    }

    [Serializable]
    public class PdoInfo
    {
        public string Index;
        public string Name;
        public PdoType Type;
        public List<EntryInfo> Entrys;

        /// <summary>
        /// True when Name equals "System", ignoring case under the current culture.
        /// </summary>
        internal bool IsSysParams
        {
            get { return !string.IsNullOrEmpty(Name) && Name.Equals("System", StringComparison.CurrentCultureIgnoreCase); }
        }

        /// <summary>
        /// Localizes each entry name, then prefixes it with the PDO name except in the system PDO;
        /// for example, PDO "RPDO1" with entry "Count" becomes "RPDO1 Count".
        /// </summary>
        internal void ReInit()
        {
            Entrys.ForEach(e =>
            {
                e.Name = LanguageManager.Instance.GetResoucesString(e.Name);
                e.Name =  IsSysParams ? e.Name : string.Format("{0} {1}", Name, e.Name);/*替换传统参数多语言*/
            });
        }

        /// <summary>
        /// Returns the size in bytes; any type other than the 8, 16 and 32-bit integers counts as
        /// 1.
        /// </summary>
        internal static byte GetDataSize(DataType type)
        {
            switch (type)
            {
                case DataType.INT8:
                case DataType.UINT8:
                    return 1;
                case DataType.INT16:
                case DataType.UINT16:
                    return 2;
                case DataType.INT32:
                case DataType.UINT32:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Returns display text for the PDO direction, or "" for any other value.
        /// </summary>
        internal static string GetPdoType(PdoType type)
        {
            switch (type)
            {
                case PdoType.RPdo:
                    return "RPDO";
                case PdoType.TPdo:
                    return "TPDO";
                case PdoType.All:
                    return "RPDO/TPDO";
                default:
                    return "";
            }
        }
    }

    [Serializable]
    public class EntryInfo
    {
        public string Index;
        public string SubIndex;
        public DataType Type;
        public string Name;
        public bool IsHex;
        public bool IsReadonly;
        public string MaxValue;
        public string MinValue;
        public string DefaultValue;
        public string Unit;

        /// <summary>
        /// Example: Index "6040", SubIndex "00" gives "#x6040:00". This text is the key matched
        /// against RealParaItem and ServoParaVal serial numbers.
        /// </summary>
        internal string ShowIndex
        {
            get
            {
                return $"#x{Index}:{SubIndex}";
            }
        }

        internal int Default
        {
            // Hex text of eight digits wraps to negative; for example, "FFFFFFFF" gives -1.
            get { return Convert.ToInt32(DefaultValue, IsHex ? 16 : 10); }
        }

        internal int Max
        {
            get { return Convert.ToInt32(MaxValue, IsHex ? 16 : 10); }
        }

        internal int Min
        {
            get { return Convert.ToInt32(MinValue, IsHex ? 16 : 10); }
        }

        internal uint Address
        {
            // Index and SubIndex are joined and read as hex: "9A9B" + "00" gives 0x9A9B00, the
            // address Write uses for 9A9B:00.
            get { return Convert.ToUInt32(Index + SubIndex, 16); }
        }

        internal bool IsUnsigned
        {
            get
            {
                return this.Type == DataType.UINT8 || this.Type == DataType.UINT16 || this.Type == DataType.UINT32;
            }
        }

        /// <summary>
        /// Hex output is lowercase and padded to eight digits; for example, 255 gives "000000ff".
        /// </summary>
        internal string GetValue(uint value)
        {
            if (!IsHex)
            {
                return value.ToString();
            }
            return Convert.ToString(value, 16).PadLeft(8, '0');
        }
    }

    public class PdoObjectDic : List<PdoObject>
    {
        public PdoObjectDic()
        {
        }

        public PdoObjectDic(IEnumerable<PdoObject> collection) : base(collection)
        {
        }

        /// <summary>
        /// Returns the objects usable for pdoType in list order. Objects typed All always qualify,
        /// and Invalid yields an empty list.
        /// </summary>
        public List<PdoObject> GetPdoObjectStructs(PdoType pdoType)
        {
            List<PdoObject> tmpList = new List<PdoObject>();
            this.ForEach(o =>
            {
                if (pdoType == PdoType.Invalid)
                {
                    return;
                }
                if (o.PType == PdoType.All)
                {
                    tmpList.Add(o);
                    return;
                }
                if (pdoType == o.PType)
                {
                    tmpList.Add(o);
                }
            });
            return tmpList;
        }
    }

    [Serializable]
    public class PdoObject
    {
        public string Index;
        public string SubIndex;
        public string Name;
        public DataType DType;
        public PdoType PType;

        internal string ShowIndex
        {
            get
            {
                return $"#x{Index}:{SubIndex}";
            }
        }

        internal int Value
        {
            // Builds a mapping word from Index, SubIndex and the bit size as two hex digits:
            // "6040", "00" and UINT16 give 0x60400010. Init compares this value against mapping
            // values.
            get { return Convert.ToInt32($"{Index}{SubIndex}{PdoInfo.GetDataSize(DType) * 8 :x2}", 16); }
        }
    }

    public class CanOpenConfigInfo
    {
        public List<PdoParameter> SystemConfig;
        public List<PdoConfig> PdoList;

        /// <summary>
        /// PDO values come first in PdoList order, followed by the system settings.
        /// </summary>
        internal List<ServoParaVal> GetParaVal(byte slaveAddr)
        {
            List<ServoParaVal> tmpList = new List<ServoParaVal>();
            this.PdoList.ForEach(pdo => { tmpList.AddRange(pdo.GetParaVal(slaveAddr)); });
            this.SystemConfig.ForEach(s =>
            {
                tmpList.Add(s.GetParaVal(slaveAddr));
            });
            return tmpList;
        }

        /// <summary>
        /// Each PdoInfo must have at least nine entries, in this order: count, four mapping slots,
        /// take-effect, transmission type, prohibited time and event time. Only the first system
        /// entry is used.
        /// </summary>
        internal void Init(byte slaveAddr, CANOpenInfo canOpenInfo, List<ServoParaVal> valueList = null)
        {
            Func<EntryInfo, bool, PdoParameter> calcPdoParameter = (entry, isMap) =>
            {
                PdoParameter tmp = new PdoParameter();
                var real = ProjectManager.Instance.CurrentProject?.GetParamInfo(entry.ShowIndex);
                short[] data = new short[]{};
                // Without valueList the values come from the current form; otherwise from
                // valueList by serial number, falling back to the device parameter value.
                if (valueList == null)
                {
                    data = ProjectManager.Instance.CurrentProject?.GetCurrentFormData(slaveAddr, entry.ShowIndex);
                }
                else
                {
                    var index = valueList.FindIndex(v => v.SerialNumber == real.SerialNumber);
                    if (index != -1)
                    {
                        data = valueList[index].ShortsValue;
                    }
                    else
                    {
                        data = ProjectManager.Instance.CurrentProject?.GetParamVal(slaveAddr, entry.ShowIndex).ShortsValue;
                    }
                }
                tmp.Value = data;
                tmp.Entry = entry;
                tmp.ParamInfo = real;
                // A mapping slot gets as Tag the PdoObject whose Value equals the slot's value.
                // Unmatched values such as 0 leave Tag null, and Write and Check rely on this.
                if (isMap)
                {
                    var index = canOpenInfo.PdoObjectTable.FindIndex(o =>
                    {
                        return o.Value == tmp.IntValue;
                    });
                    if (index != -1)
                    {
                        tmp.Tag = canOpenInfo.PdoObjectTable[index];
                    }
                }

                return tmp;
            };
            Func<PdoParams, List<PdoConfig>> calcPdoConfig = pdoParams =>
            {
                List<PdoConfig> tmpList = new List<PdoConfig>();
                pdoParams.ForEach(p =>
                {
                    PdoConfig tmp = new PdoConfig();
                    tmp.Index = p.Index;
                    tmp.PdoName = p.Name;
                    tmp.Type = p.Type;
                    tmp.PdoMapCount = calcPdoParameter.Invoke(p.Entrys[0], false);
                    tmp.PdoMap = new List<PdoParameter>()
                    {
                        calcPdoParameter.Invoke(p.Entrys[1], true),
                        calcPdoParameter.Invoke(p.Entrys[2], true),
                        calcPdoParameter.Invoke(p.Entrys[3], true),
                        calcPdoParameter.Invoke(p.Entrys[4], true)
                    };
                    tmp.TakeEffect = calcPdoParameter.Invoke(p.Entrys[5], false);
                    tmp.TransmissionType = calcPdoParameter.Invoke(p.Entrys[6], false);
                    tmp.ProhibitedTime = calcPdoParameter.Invoke(p.Entrys[7], false);
                    tmp.EventTime = calcPdoParameter.Invoke(p.Entrys[8], false);
                    tmpList.Add(tmp);
                });
                return tmpList;
            };
            PdoList = new List<PdoConfig>();
            PdoList.AddRange(calcPdoConfig(canOpenInfo.RxPdos));
            PdoList.AddRange(calcPdoConfig(canOpenInfo.TxPdos));
            SystemConfig = new List<PdoParameter>();
            SystemConfig.Add(calcPdoParameter(canOpenInfo.SysPdos[0].Entrys[0], false));
        }

        /// <summary>
        /// Reads every configured value from the slave and copies results back by ShowIndex. The
        /// take-effect entry is not refreshed, and the project is updated with the full result.
        /// </summary>
        internal void Read(byte slaveAddr, out string errMsg)
        {
            errMsg = string.Empty;
            var vals = GetParaVal(slaveAddr);
            var result = ProjectManager.Instance.CurrentProject?.ReadCanOpen(slaveAddr, vals, out errMsg, null);
            Action<PdoParameter> validate = p =>
            {
              var index = result.FindIndex(v => v.SerialNumber.Equals(p.Entry.ShowIndex));
                if (index != -1)
                {
                    p.Value = result[index].ShortsValue;
                }
            };
            SystemConfig.ForEach(s => { validate(s); });
            this.PdoList.ForEach(p =>
            {
                validate(p.PdoMapCount);
                p.PdoMap.ForEach(m => { validate(m); });
                validate(p.TransmissionType);
                validate(p.ProhibitedTime);
                validate(p.EventTime);
            });
            ProjectManager.Instance.CurrentProject?.RefreshModifyParams(slaveAddr, result);
        }

        /// <summary>
        /// Writes 0x4321 to 9A9B:00 and stops if that fails. It then writes each PDO's count,
        /// tagged mapping slots, transmission type, prohibited time and event time, stopping at the
        /// first error. System settings are written only if no error occurred.
        /// </summary>
        internal void Write(byte slaveAddr, out string errMsg, Action action = null)
        {
            errMsg = "";
            WriteCanOpen(slaveAddr, "#x9A9B:00", 0x009A9B00, DataType.UINT16, 0x4321, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return;
            }
            Func<PdoParameter, bool, string> func = (p, isWrite) =>
            {
                var tmp = "";
                var val = p.GetParaVal(slaveAddr);
                if (isWrite)
                {
                    // Untagged mapping slots are not sent but are still refreshed in the project
                    // below; a failed write is refreshed too.
                    WriteCanOpen(slaveAddr, val, out tmp);
                }
                ProjectManager.Instance.CurrentProject?.RefreshModifyParams(slaveAddr, new List<ServoParaVal>()
                {
                    val
                });
                // action runs after every item, including items that were not written.
                if (action != null)
                {
                    action.Invoke();
                }
                return tmp;
            };
            var errMsg1 = "";
            foreach (var pdo in PdoList)
            {
                errMsg1 = func(pdo.PdoMapCount, true);
                if (!string.IsNullOrEmpty(errMsg1))
                {
                    break;
                }
                foreach (var map in pdo.PdoMap)
                {
                    bool write = map.Tag != null;
                    errMsg1 = func(map, write);
                    if (!string.IsNullOrEmpty(errMsg1))
                    {
                        break;
                    }

                    
                }
                if (!string.IsNullOrEmpty(errMsg1))
                {
                    break;
                }
                errMsg1 = func(pdo.TransmissionType, true);
                if (!string.IsNullOrEmpty(errMsg1))
                {
                    break;
                }
                errMsg1 = func(pdo.ProhibitedTime, true);
                if (!string.IsNullOrEmpty(errMsg1))
                {
                    break;
                }
                errMsg1 = func(pdo.EventTime, true);
                if (!string.IsNullOrEmpty(errMsg1))
                {
                    break;
                }
            }

            if (!string.IsNullOrEmpty(errMsg1))
            {
                errMsg += errMsg1;
            }
            else
            {
                foreach (var s in SystemConfig)
                {
                    errMsg1 = func(s, true);
                    if (!string.IsNullOrEmpty(errMsg1))
                    {
                        errMsg += errMsg1;
                        break;
                    }
                }
            }
            // Runs once the opening write succeeded, even if a later step failed, and its error is
            // appended to errMsg.
            WriteCanOpen(slaveAddr, "#x9A9B:00", 0x009A9B00, DataType.UINT16, 0x1234, out string errMsg2);
            if (!string.IsNullOrEmpty(errMsg2))
            {
                errMsg += errMsg2;
            }
        }

        public static void WriteCanOpen(byte slaveAdd, string SerialNumber, uint address, DataType dataType, uint value,
            out string errMsg)
        {
            errMsg = "";
            // Without a current project the result is ErrorCode.NotInitialized and an error
            // message is produced.
            var code = ProjectManager.Instance.CurrentProject?.ConnManager.WritePdo(slaveAdd, address, PdoInfo.GetDataSize(dataType), value) ?? ErrorCode.NotInitialized;
            if (code != ErrorCode.Success)
            {
                errMsg = $"{SerialNumber}：{code}\r\n";
            }
        }

        /// <summary>
        /// Writes a value by looking up its entry for address and size; an unknown serial number
        /// returns with an empty errMsg and writes nothing.
        /// </summary>
        public static void WriteCanOpen(byte slaveAdd, ServoParaVal para, out string errMsg)
        {
            errMsg = "";
            
            if (!ServoProject.CanOpenParams.GetEntryInfo(para.SerialNumber,
                out EntryInfo entity))
            {
                return;
            }
            // Words are low word first, as ReadPdo returns them.
            var value = para.ShortsValue.Length > 1
                ? (ushort)para.ShortsValue[0] | ((uint)(ushort)para.ShortsValue[1] << 16)
                : para.ShortsValue.Length == 1 ? (ushort)para.ShortsValue[0] : 0u;
            // Example: ShortsValue {0x0010, 0x6040} combines to 0x60400010; an empty array writes
            // 0.
            WriteCanOpen(slaveAdd, para.SerialNumber, entity.Address, entity.Type, value, out errMsg);
        }

        /// <summary>
        /// Checks each PDO: the count may not exceed the slot count; a count of 0 needs all slots
        /// at 0; otherwise the count must equal the tagged slots and the first count slots must be
        /// non-zero. For example, count 2 with [A, 0, B, 0] fails.
        /// </summary>
        internal bool Check(out string errMsg)
        {
            errMsg = "";
            var tmp = "";
            foreach (var pdo in this.PdoList)
            {
                var mapCount = pdo.PdoMapCount.IntValue;
                if (mapCount > pdo.PdoMap.Count)
                {
                    tmp = LanguageManager.Instance.GetResoucesString("PDO映射个数必须与映射数量相等");
                    break;
                }

                if (mapCount == 0)
                {
                    if (!pdo.PdoMap.TrueForAll(p => p.IntValue == 0))
                    {
                        tmp = LanguageManager.Instance.GetResoucesString("PDO映射个数必须与映射数量相等");
                        break;
                    }
                }
                else
                {
                    if (mapCount != pdo.PdoMap.FindAll(p => p.Tag != null).Count)
                    {
                        tmp = LanguageManager.Instance.GetResoucesString("PDO映射个数必须与映射数量相等");
                        break;
                    }

                    for (int i = 0; i < pdo.PdoMap.Count && i < mapCount; i++)
                    {
                        if (pdo.PdoMap[i].IntValue == 0)
                        {
                            tmp = LanguageManager.Instance.GetResoucesString("PDO映射必须连续配置，不能存在没有映射的存在");
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(tmp))
                    {
                        break;
                    }
                }

                if (pdo.EventTime.IntValue != 0)
                {
                    // A non-zero event time must exceed the prohibited time; otherwise this
                    // returns false at once with errMsg still empty.
                    if (pdo.EventTime.IntValue <= pdo.ProhibitedTime.IntValue)
                    {
                        return false;
                    }
                }
            }

            errMsg = tmp;
            return string.IsNullOrEmpty(errMsg);
        }
    }

    /// <summary>
    /// 用于地址、读角度参数解码参数
    /// </summary>
    public class PdoParameter
    {
        public short[] Value;

        public int IntValue
        {
            // The 0 passed to GetParaVal does not affect the result, since GetParaVal ignores the
            // address.
            get { return int.Parse(ParamReader.ReadStringVal(GetParaVal(0))); }
        }

        /// <summary>
        /// Holds the matched PdoObject for mapping slots and stays null otherwise.
        /// </summary>
        public object Tag;
        public RealParaItem ParamInfo;
        public EntryInfo Entry;

        /// <summary>
        /// Uses ParamInfo.SerialNumber as the key, so ParamInfo must be set by Init first.
        /// </summary>
        internal ServoParaVal GetParaVal(byte slaveAdd)
        {
            return new ServoParaVal()
            {
                SerialNumber = ParamInfo.SerialNumber,
                ShortsValue = Value
            };
        }
    }
}
