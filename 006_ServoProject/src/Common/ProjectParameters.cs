/*
 * Keeps, for each servo axis, the parameter definitions loaded from a zipped project file and the
 * working values read from the drive or waiting to be written to it. It answers lookups, searches,
 * reads and writes against both sets. InitServoParameter first picks the definition file entry for
 * an axis, then parses it into AllParas and passes the result to that axis's ProjectParams,
 * reporting progress through ServoEvents.ProcessChanged. Most public methods need the axis both in
 * _Paras and in AllParas, and return an empty result or null when either is missing. Items shown
 * on screen are definition objects from AllParas with their display value set, and are filtered by
 * the current user's AuthorityLevel against each item's AdminType.
 */
using Conn;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using System.IO.Compression;

namespace Servo.Project.Common
{
    /// <summary>
    /// Derives from a dictionary keyed by axis, but the per-axis state used here lives in _Paras
    /// and the fields below; the indexer hides the base one, so indexing reads _Paras.
    /// </summary>
    public class ProjectParameters : Dictionary<ServoAxis, ProjectParams>
    {
        /// <summary>
        /// Per-axis ProjectParams holding values read from the drive (RealParas) and pending edits
        /// (ModifiedParas). It is filled by InitAxis or lazily by the indexer, and must already
        /// hold the axis before InitParaXml indexes it directly.
        /// </summary>
        private Dictionary<ServoAxis, ProjectParams> _Paras = new();

        /// <summary>
        /// Zip entry of the parameter definition file chosen for each axis by InitFilePath; it is
        /// replaced when another file is chosen for that axis.
        /// </summary>
        public Dictionary<ServoAxis, ZipArchiveEntry> AllParaFileEntry = [];

        /// <summary>
        /// Parsed parameter definitions per axis; the object for an axis is created once and
        /// refilled by each InitParaXml call.
        /// </summary>
        public Dictionary<ServoAxis, AllParameter> AllParas = [];

        /// <summary>
        /// Parameter menu groups, loaded from the menu config file by Init.
        /// </summary>
        public List<ParamGroupNode> AllGroupParas = [];

        /// <summary>
        /// Key of the last loaded combination, built as
        /// serialNum-serialNo-servoType-fileVersion-current; InitServoParameter skips all work when
        /// the same key comes again.
        /// </summary>
        private string _lastFiles = string.Empty;

        /// <summary>
        /// Get-only indexer that creates a ProjectParams for an unseen axis on first access, so it
        /// never throws for a missing key, unlike direct _Paras[axis] lookups.
        /// </summary>
        public new ProjectParams this[ServoAxis axis]
        {
            get
            {
                if (!_Paras.ContainsKey(axis))
                {
                    _Paras.Add(axis, new(axis));
                }

                return _Paras[axis];
            }
        }

        /// <summary>
        /// 初始化项目文件中的内容
        /// </summary>
        public void Init()
        {
            // 读取菜单列表内容
            AllGroupParas = XmlHelper.LoadList<ParamGroupNode>(ConstValue.ParamMenuConfigFile);
        }

        /// <summary>
        /// 初始化所有轴的实例
        /// </summary>
        /// <param name="axis"></param>
        public void InitAxis(ServoAxis axis)
        {
            // Inclusive loop over the enum's byte values: an axis value of 2 creates entries for
            // 0, 1 and 2; axes already present keep their existing ProjectParams.
            for (var i = 0; i <= (byte)axis; i++)
            {
                var item = (ServoAxis)(byte)i;

                if (!_Paras.ContainsKey(item))
                {
                    _Paras.Add(item, new((ServoAxis)(byte)i));
                }
            }
        }

        /// <summary>
        /// 初始化实参
        /// </summary>
        internal void InitServoParameter(int serialNum, int serialNo,
            string servoType, string fileVersion, ServoAxis current)
        {
            // An empty key means nothing has been loaded yet, so the first call always proceeds.
            if (!string.IsNullOrEmpty(_lastFiles))
            {
                if (_lastFiles == $@"{serialNum}-{serialNo}-{servoType}-{fileVersion}-{current}")
                {
                    return;
                }
            }

            // The file entry must be chosen before InitParaXml opens it; progress is reported as
            // 80 after that step and 100 after parsing.
            InitFilePath(serialNum, serialNo, servoType, fileVersion, current);
            ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(80));
            InitParaXml(serialNum, serialNo, fileVersion, current);
            ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(100));
            // The key is stored only after both steps finish, so if either throws, the next call
            // with the same arguments tries again.
            _lastFiles = $@"{serialNum}-{serialNo}-{servoType}-{fileVersion}-{current}";
        }

        /// <summary>
        /// 更新参数文件地址
        /// </summary>
        private void InitFilePath(int serialnum, int serialNo, string servotype, string fileversion, ServoAxis current)
        {
            // With a blank type no file is chosen, and any entry stored earlier for this axis
            // stays in place for InitParaXml to open.
            if (string.IsNullOrWhiteSpace(servotype))
            {
                return;
            }

            // A serial number of 0 is taken from the type text: the part before the first '-' or
            // '_' is parsed case-insensitively as a ServoModel name, and Enum.Parse throws if no
            // name matches.
            if (serialnum == 0)
            {
                serialnum = (int)Enum.Parse(typeof(DeviceInfo.ServoModel), servotype.Split('-', '_')[0], true);
            }

            var version = fileversion;
            var paraFile = ServoProject.FileCheck(serialnum, serialNo, servotype, version);
            // Adds or replaces the axis's entry, so switching type or version on the same axis
            // overwrites the earlier file.
            if (!AllParaFileEntry.ContainsKey(current))
            {
                AllParaFileEntry.Add(current, paraFile);
            }
            else
            {
                AllParaFileEntry[current] = paraFile;
            }
        }

        /// <summary>
        /// 构建并更新参数
        /// </summary>
        private void InitParaXml(int serialnum, int serialNo, string firmVersion, ServoAxis current)
        {
            if (AllParaFileEntry == null)
            {
                return;
            }

            // The stream is disposed once parsing ends. Indexing throws if InitFilePath never
            // stored an entry for this axis. After all filtering below, the finished definitions
            // are passed to _Paras[current].InitParams.
            using (var stream = AllParaFileEntry[current].Open())
            {
                if (!AllParas.ContainsKey(current))
                {
                    AllParas.Add(current, new());
                }

                AllParas[current].ReadAllParaXml(stream);
            }

            // A setup INI flag of "1" turns on the CANopen parameters whatever the firmware
            // version.
            var IsSupportCanOpen = InIHelper.ReadString("General", "IsSupportCanOpen", "", ConstValue.SetupIniFile);
            // Both strings are parsed as hexadecimal, so a firmware version of "37A0" passes while
            // "3789" does not; text that is not valid hex makes Convert.ToInt16 throw.
            bool canOpenOn = Convert.ToInt16(firmVersion, 16) > Convert.ToInt16("3790", 16) || IsSupportCanOpen == "1";

            // && binds tighter than ||, so this reads (serial 1 with number 50 and CANopen on) or
            // (serial 60 and CANopen on).
            if ((serialnum == 1 && serialNo == 50 && canOpenOn || serialnum == 60 && canOpenOn))
            {
                // CANopen parameters are appended to the parsed definitions, so later lookups and
                // writes for this axis see them.
                AllParas[current].AddRange(ServoProject.CanOpenParams.ConvertRealParaItems());//canopen参数
            }

            // For every serial number except 70, definitions whose names begin with P9-50 through
            // P9-59 are removed.
            if (serialnum != 70)
            {
                // Matching keys are first copied into a list, because removing entries while
                // enumerating the dictionary would throw.
                var keys = AllParas[current].GetParamsDic().Keys.Where(x =>
                {
                    for (var i = 0; i < 10; i++)
                    {
                        if (x.StartsWith($"P9-5{i}"))
                        {
                            return true;
                        }
                    }

                    return false;
                }).ToList();
                foreach (var item in keys)
                {
                    AllParas[current].GetParamsDic().Remove(item);
                }
            }

            //更新各类参数数据集
            _Paras[current].InitParams(AllParas[current]);
        }

        /// <summary>
        /// Final Step 获取当前参数值
        /// </summary>
        /// <param name="slaveAdd">从机地址</param>
        /// <param name="serialName">参数序列号</param>
        /// <returns>将参数内容按16位字转换为短整型序列</returns>
        public short[] GetCurrentFormData(ServoAxis slaveAdd, string serialName)
        {
            // A pending edit takes priority over the value last read from the drive; a bit field
            // gives its whole word. If the name is in neither set, an empty array is returned.
            serialName = _Paras[slaveAdd].KeyOf(serialName);
            if (_Paras[slaveAdd].ModifiedParas.ContainsKey(serialName))
            {
                return _Paras[slaveAdd].ModifiedParas[serialName].ShortsValue;
            }
            else if (_Paras[slaveAdd].RealParas.ContainsKey(serialName))
            {
                return _Paras[slaveAdd].RealParas[serialName].ShortsValue;
            }

            return new short[] { };
        }

        /// <summary>
        /// 获取驱动器中实际参数值
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="serialName"></param>
        /// <returns></returns>
        public ServoParaVal GetRealData(ServoAxis slaveAdd, string serialName)
        {
            // Unlike GetCurrentFormData, the name is used exactly as given and pending edits are
            // ignored; a name that was never read yields a default ServoParaVal.
            if (_Paras[slaveAdd].RealParas.ContainsKey(serialName))
            {
                return new ServoParaVal(serialName, _Paras[slaveAdd].RealParas[serialName].ShortsValue);
            }

            return new ServoParaVal();
        }

        /// <summary>
        /// Final Step 从驱动器中读取所有参数
        /// </summary>
        public void ReadGroupParams(ConnManager conn, ServoAxis axis)
        {
            // Progress is reset to 0 with a null sender before the read-all starts.
            ServoEvents.ProcessChanged?.Invoke(null, new IntEventArgs(0));
            // When the axis has no values or no definitions, nothing is read and nothing is
            // reported.
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                _Paras[axis].ReadAll(AllParas[axis].GetParamsDic(), conn);
            }
        }

        public void ClearModifiedParas(ServoAxis axis)
        {
            if (_Paras.ContainsKey(axis))
            {
                _Paras[axis].ClearModifiedParas();
            }
        }
        /// <summary>
        /// Final Step 写入参数到驱动器中
        /// </summary>
        /// <param name="items"></param>
        /// <param name="failedkeys"></param>
        public void WriteParams(ServoAxis axis, ConnManager conn, IEnumerable<CompareWirteEntity> items, ref List<string> failedkeys)
        {
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // Names that fail to write are added to the caller's failedkeys list.
                _Paras[axis].Write(conn, items, AllParas[axis].GetParamsDic(), ref failedkeys);
            }
        }

        /// <summary>
        /// 通过参数序列号获取界面显示数据集
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        public List<RealParaItem> LoadFormParams(List<string> names, ServoAxis axis, bool isContain = true)
        {
            List<RealParaItem> datas = new();
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // Values come from the working set, selected by name with isContain; the
                // definitions supply the display metadata.
                var paras = this[axis].LoadFormParams(names, isContain);
                var paradic = AllParas[axis].GetParamsDic();
                foreach (var item in paras)
                {
                    // A name not in the dictionary is still kept when its sixth character is '.',
                    // as in "P1-02.3", and is then resolved through FindParam; if that finds
                    // nothing, the item is skipped.
                    if (paradic.ContainsKey(item.SerialNumber) || item.SerialNumber.Length > 5 && item.SerialNumber[5] == '.')
                    {
                        var param = paradic.ContainsKey(item.SerialNumber) ? paradic[item.SerialNumber] : AllParas[axis].FindParam(item.SerialNumber);
                        if (param == null) continue;
                        // The shared definition object receives the display value, so repeated
                        // calls overwrite what earlier callers were shown.
                        param.SetShowValue(item.ShortsValue, true);
                        // Only definitions whose AdminType is within the current user's authority
                        // are returned.
                        if (ServoView.ProjectManager.Instance.AuthorityLevel.Contains(param.AdminType))
                        {
                            datas.Add(param);
                        }
                    }

                }
            }

            // Results are sorted by Modbus address regardless of the order the names were given
            // in.
            return datas.OrderBy(x => x.ModbusAddress).ToList();
        }

        /// <summary>
        /// 按照 1-机型（FitMode）查询
        /// </summary>
        /// <param name="fitMode"></param>
        /// <returns></returns>
        public List<RealParaItem> LoadFormParamsByFitMode(int fitMode, ServoAxis axis)
        {
            List<RealParaItem> datas = new();
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // Unlike LoadFormParams, these results are neither filtered by authority nor
                // sorted.
                datas = AllParas[axis].GetParamsByFitMode(fitMode);
                foreach (var item in datas)
                {
                    var para = this[axis].LoadFormParam(item.SerialNumber);
                    //新对象赋值，不进入读写冲突
                    item.SetShowValue(para?.ShortsValue ?? new short[] { }, false);
                }
            }
            return datas;
        }

        public RealParaItem? LoadParamBySerialNumber(ServoAxis axis, string serialNumber)
        {
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // The definition lookup comes first; an unknown name returns null before any value
                // is read.
                var para = AllParas[axis].FindParam(serialNumber);
                if (para == null)
                {
                    return null;
                }

                // When a sub-item such as "P1-02.3" has no value of its own, the value of its
                // first five characters ("P1-02") is used; if both are missing, an empty array is
                // shown.
                var paraVal = this[axis].LoadParamByNo(para.SerialNumber)
                    ?? (para.SerialNumber.Length > 5 && para.SerialNumber[5] == '.' ? this[axis].LoadParamByNo(para.SerialNumber[..5]) : null);

                para.SetShowValue(paraVal?.ShortsValue ?? new short[] { }, true);

                return para;
            }

            return null;
        }

        /// <summary>
        /// 通过搜索内容查找相关配置项
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<RealParaItem> SearchParams(string search, ServoAxis axis)
        {
            List<RealParaItem> datas = new();
            // An empty or null search string returns an empty list without searching.
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis) && !string.IsNullOrEmpty(search))
            {
                var paradic = AllParas[axis].GetParamsDic();
                // The search gets the definition dictionary, and each name it returns is then
                // looked up in that dictionary directly.
                List<ServoParaVal> paras = this[axis].SearchFormParams(search, paradic);
                foreach (var item in paras)
                {
                    var param = paradic[item.SerialNumber];
                    param.SetShowValue(item.ShortsValue, false);
                    if (ServoView.ProjectManager.Instance.AuthorityLevel.Contains(param.AdminType))
                    {
                        datas.Add(param);
                    }
                }
            }

            return datas.OrderBy(x => x.ModbusAddress).ToList();
        }

        /// <summary>
        /// 通过搜索内容查找第一个符合条件的参数
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public RealParaItem? SearchFirstParam(string search, ServoAxis axis)
        {
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis) && !string.IsNullOrEmpty(search))
            {
                // Returns null when nothing matches or the match has no definition.
                var para = this[axis].SearchFirstParam(search);
                var paramdc = AllParas[axis].GetParamsDic();
                if (para == null || !paramdc.ContainsKey(para.SerialNumber))
                {
                    return null;
                }

                RealParaItem item = paramdc[para.SerialNumber];
                //新对象赋值，不进入读写冲突
                item.SetShowValue(para.ShortsValue, false);
                if (ServoView.ProjectManager.Instance.AuthorityLevel.Contains(item.AdminType))
                {
                    return item;
                }
            }

            return null;
        }

        public RealParaItem? FindParam(string name, ServoAxis axis)
        {
            if (AllParas.ContainsKey(axis))
            {
                return AllParas[axis].FindParam(name);
            }

            return null;
        }

        public List<ServoParaVal> LoadAllFormParams(ServoAxis axis, bool onlyP = true)
        {
            List<ServoParaVal> result = new();
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // These are name prefixes passed to LoadFormParams with isContain set: only "P"
                // names by default, and "P", "U" and "F" names when onlyP is false.
                var seriaNumbers = onlyP ? new List<string> { "P" } :
                new List<string> { "P", "U", "F" };

                var paras = this[axis].LoadFormParams(seriaNumbers, true);
                var paradic = AllParas[axis].GetParamsDic();
                foreach (var paraitem in paras)
                {
                    if (paradic.ContainsKey(paraitem.SerialNumber))
                    {
                        var realpara = paradic[paraitem.SerialNumber];
                        if (ServoView.ProjectManager.Instance.AuthorityLevel.Contains(realpara.AdminType))
                        {
                            // Results are new ServoParaVal copies of name and words, not the
                            // definition objects.
                            result.Add(new ServoParaVal(paraitem.SerialNumber, paraitem.ShortsValue));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取所有驱动器参数
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public List<ServoParaVal> GetAllRealParams(ServoAxis axis)
        {
            List<ServoParaVal> result = new();
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // Lists every value read from the drive for the axis, keeping only those with a
                // definition that the user's authority allows.
                var paras = this[axis].RealParas.Values;
                var paradic = AllParas[axis].GetParamsDic();
                foreach (var paraitem in paras)
                {
                    if (paradic.ContainsKey(paraitem.SerialNumber))
                    {
                        var realpara = paradic[paraitem.SerialNumber];
                        if (ServoView.ProjectManager.Instance.AuthorityLevel.Contains(realpara.AdminType))
                        {
                            result.Add(new ServoParaVal(paraitem.SerialNumber, paraitem.ShortsValue));
                        }
                    }
                }
            }

            return result;
        }

        public List<CompareWirteEntity> LoadModifiedParams(ServoAxis axis)
        {
            List<CompareWirteEntity> items = [];
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                // Pending edits come from the axis's working set; each is then given its
                // definition's change state, address and display texts.
                items = this[axis].LoadModifiedParams();
                //补充参数信息
                if (items.Count > 0)
                {
                    items.ForEach(x =>
                    {
                        // An edit without a definition is left unfilled.
                        AllParas[axis].GetParamsDic().TryGetValue(x.SerialNumber, out RealParaItem? para);
                        if (para == null)
                        {
                            return;
                        }

                        x.ChangeStates = para.ChangeState;
                        x.ModbusAddress = para.ModbusAddress;
                        // Display text is built from the raw words using the definition's bit
                        // range, hex, signedness and CANopen settings.
                        x.RealValueShow = WordsHelper.Shorts2Show(x.RealValue, para.StartBit, para.BitLength, para.SerialNumber, para.IsHex, para.IsUnsigned, para.Type == ParameterType.CanOpen);
                        // When the definition carries an Item, its Value text is shown as the new
                        // value instead of decoding the modified words.
                        if (para.Item != null)
                        {
                            x.ModifiedValueShow = para.Item.Value.ToString();
                        }
                        else
                        {
                            x.ModifiedValueShow = WordsHelper.Shorts2Show(x.ModifiedValue, para.StartBit, para.BitLength, para.SerialNumber, para.IsHex, para.IsUnsigned, para.Type == ParameterType.CanOpen);
                        }
                    });
                }
            }

            //过滤过掉未变化的或者修正后的参数
            if (items.Count > 0)
            {
                // Entries are dropped when their current display text is empty or equals the new
                // display text, so only real changes remain.
                items.RemoveAll(x => string.IsNullOrEmpty(x.RealValueShow) || x.RealValueShow.Equals(x.ModifiedValueShow));
            }

            return items;
        }

        public void UpdateModifiedParams(ServoAxis axis, List<CompareWirteEntity> entities)
        {
            // These two update methods go through the indexer, so an unseen axis gets a new
            // ProjectParams instead of being skipped.
            this[axis].UpdateModifiedParams(entities);
        }

        public void UpdateRealParas(ServoAxis axis, ServoParaVal sp)
        {
            this[axis].UpdateRealParas(sp, false);
        }

        public List<ServoParaVal> ReadParams(ConnManager conn, ServoAxis axis, List<ServoParaVal> paras, bool onlyRead = false)
        {
            // A null or empty paras list returns a new empty list without touching the connection.
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis) && paras?.Count > 0)
            {
                return this[axis].ReadParas(AllParas[axis].GetParamsDic(), conn, paras, onlyRead);
            }
            else
            {
                return new List<ServoParaVal>();
            }
        }

        public ServoParaVal ReadParam(ConnManager conn, ServoAxis axis, ServoParaVal para)
        {
            // The result always carries the requested name; its value is set only when the read
            // succeeds.
            ServoParaVal result = new()
            {
                SerialNumber = para.SerialNumber,
            };
            if (_Paras.ContainsKey(axis) && AllParas.ContainsKey(axis))
            {
                RealParaItem? param = AllParas[axis].FindParam(para.SerialNumber);
                if (param != null)
                {
                    // The buffer holds ValueLength 16-bit words read from the definition's Modbus
                    // address, with the axis byte used as the slave address.
                    short[] data = new short[param.ValueLength];
                    if (conn.ReadWords((byte)axis, param.ModbusAddress, data) == ErrorCode.OK)
                    {
                        // On success the value is stored in three places: the result, the
                        // definition's display value and the axis's RealParas.
                        result.SetValue(data);
                        param.SetShowValue(data, false);
                        this[axis].UpdateRealParas(result, false);
                    }
                }
            }

            return result;
        }

        private RealParaItem? CreateNewOne(string serialNumber)
        {
            return null;
        }

        public RealParaItem? ReadSingle(ConnManager conn, byte axis, ServoParaVal para)
        {
            // The raw byte is cast to an axis; a missing axis returns null, while an unknown
            // parameter name returns a blank RealParaItem.
            ServoAxis idx = (ServoAxis)axis;
            if (_Paras.ContainsKey(idx) && AllParas.ContainsKey(idx))
            {
                short[]? data = new short[1];
                RealParaItem? param = AllParas[idx].FindParam(para.SerialNumber);
                if (param == null)
                {
                    return new RealParaItem();
                }

                // Buffer size: ValueLength words when positive, otherwise 2 words for a 32- or
                // 64-bit length, otherwise the initial single word.
                if (param.ValueLength > 0)
                {
                    data = new short[param.ValueLength];
                }
                else if (param.BitLength == 32)
                {
                    data = new short[2];
                }
                else if (param.BitLength == 64)
                {
                    data = new short[2];
                }

                // After the read, the buffer is copied into the definition's display value and
                // into RealParas under the requested name.
                conn.ReadWords(axis, param.ModbusAddress, data);
                param.SetShowValue(data, false);
                _Paras[(ServoAxis)axis].UpdateRealParas(new ServoParaVal() { SerialNumber = para.SerialNumber, ShortsValue = data }, false);
                return param;
            }

            return null;
        }
    }
}
