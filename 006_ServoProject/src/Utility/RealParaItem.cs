/*
 * Represents one servo parameter as the UI edits it: its metadata (serial number, name, unit,
 * limits, bit field) plus the raw register words in _showValue. Words read from the device enter
 * through SetShowValue. That method copies them, re-selects the matching option in Items and,
 * unless onlyValue is set, applies the Min/Max rules and pushes the words to the current project.
 * User text enters through ShowValue or Item, which parse it in SetValue and write the bit field
 * or multi-word value. GetValue and GetNumicValue render the same words through WordsHelper using
 * StartBit, BitLength, IsHex and IsUnsigned. The static helpers map between serial numbers, Modbus
 * addresses and bit positions.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;

using ServoView;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Servo.Project.Utility {
    /// <summary>
    /// 伺服读取到的参数类。
    /// </summary>
    [Serializable]
    public class RealParaItem:ObservableObject {
        private string _serialNo;
        private string _name;
        private string _desc;
        private string _unit;
        private ItemStruct _item;
        /// <summary>
        /// Kept out of both binary and XML serialization; only SetValue raises it, after a value
        /// has been accepted and pushed to the project.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public EventHandler SetValued;
        public string SerialNumber {
            get {
                // A missing serial number is logged and returned as an empty string, so
                // comparisons such as those in Unit never see null.
                if(null == _serialNo) {
                    LogHelper.Info("RealParaItem SerialNumber is null");
                }
                return _serialNo ?? string.Empty;
            }
            set { _serialNo = value; }
        }
        /// <summary>
        /// Alternative names keyed by the project's PA_Value; once this has any entry, Name ignores
        /// _name and picks from here.
        /// </summary>
        public Dictionary<int, string> ChangeName = new();
        public string Name {
            get {
                // A null _name takes precedence over ChangeName and yields an empty string.
                if(null == _name) {
                    LogHelper.Info("RealParaItem Name is null");
                    return string.Empty;
                } else if(ChangeName.Count > 0) {
                    // Without a current project the key is 0. An unknown key falls back to entry
                    // 0, e.g. PA_Value 3 with entries for 0 and 1 returns ChangeName[0].
                    var data = ProjectManager.Instance.CurrentProject?.PA_Value ?? 0;
                    if(ChangeName.ContainsKey(data)) {
                        return ChangeName[data];
                    } else {
                        return ChangeName[0];
                    }
                }
                return _name;
            }
            set { _name = value; }
        }

        public string Description {
            get {
                if(null == _desc) {
                    LogHelper.Info("RealParaItem Description is null");
                }
                return _desc ?? string.Empty;
            }
            set { _desc = value; }
        }
        public string Unit {
            get {
                // Both flags are false when no project is loaded, so only the raw _unit path
                // applies then.
                var isLineType = ProjectManager.Instance.CurrentProject?.DeviceInfo?.IsLinerMotor == true;
                var isddr = ProjectManager.Instance.CurrentProject?.IsDDR == true;
                // On DDR projects these serial numbers get fixed units that replace _unit, even
                // when _unit is empty.
                if(true == isddr) {
                    if("PA-53" == SerialNumber) {
                        return "V ll-peak/krpm";
                    } else if(SerialNumber == "PA-44" || SerialNumber == "PA-45") {
                        return "RPM";
                    } else if("PA-52" == SerialNumber) {
                        // isddr can only be true with a non-null CurrentProject, so it is
                        // dereferenced directly. A PA-23.0 form value of 1 selects the 10^-4
                        // scale; any other value, or no form value, selects 10^-7.
                        return (ProjectManager.Instance.CurrentProject.GetFormVal("PA-23.0")?.Value == 1) ? "Kg·m2 ·10^-4" : "Kg·m2 ·10^-7";
                    } else if(SerialNumber == "PA-55" || SerialNumber == "PA-56") {
                        return "Enco";
                    }
                }

                if(string.IsNullOrEmpty(_unit)) {
                    LogHelper.Info("RealParaItem unit is null or empty");
                    return string.Empty;
                }

                //线性电机
                if(isLineType && !isddr && !string.IsNullOrEmpty(_unit) && _unit.Contains("rpm", StringComparison.OrdinalIgnoreCase)) {
                    // Linear non-DDR motors show speed per length: every "rpm", matched
                    // case-insensitively, becomes "mm/s", e.g. "0.1rpm" gives "0.1mm/s".
                    return _unit.Replace("rpm", "mm/s", StringComparison.OrdinalIgnoreCase);
                }
                return _unit;
            }
            set { _unit = value; }
        }

        public int DefaultValue { get; set; }

        public bool IsHex { get; set; }

        public bool IsUnsigned { get; set; }

        public bool IsReadOnly { get; set; }

        public long Min { get; set; }

        public long Max { get; set; }

        public List<int> FitMode = new();

        public int ChangeState { get; set; }

        public ushort ModbusAddress { get; set; }

        public int StartBit { get; set; }

        public int BitLength { get; set; }

        public bool Hide { get; set; }

        public int AdminType { get; set; }

        public int AxisFitMode { get; set; }

        /// <summary>
        /// Raw register words, starting as one zero word. Only SetShowValue resizes it, and
        /// SetValue encodes user input according to its current length.
        /// </summary>
        private short[] _showValue = new short[] { 0 };

        public ParameterType Type { get; set; }

        /// <summary>
        /// Returns the live array itself, so writes through it change this item without any
        /// notification.
        /// </summary>
        public short[] Shorts => _showValue;

        public int ValueLength => _showValue?.Length ?? 0;

        public string ShowValue {
            get { return GetValue(); }
            set {
                // Empty text is ignored and the stored words stay as they are.
                if(string.IsNullOrEmpty(value)) {
                    return;
                }

                // Parses as hex when IsHex is set; rejected input leaves the words unchanged and
                // fills errMsg.
                SetValue(value, out string errMsg);

                if(!string.IsNullOrWhiteSpace(errMsg)) {
                    Message.Show(errMsg);
                }

                // Raised even after a rejected input, so the bound view re-reads GetValue and
                // shows the stored value instead of the invalid text.
                OnPropertyChanged(nameof(ShowValue));
            }
        }
        public ItemStruct Item {
            get { return _item; }
            set {
                _item = value;
                // _item is stored even when null, but only a non-null option writes a value.
                if(null == value) {
                    return;
                }

                // Option values are decimal, so hex conversion is off; parse and range errors are
                // discarded without a message.
                SetValue(_item.Value.ToString(), out _, false);

                OnPropertyChanged(nameof(ShowValue));
            }
        }

        /// <summary>
        /// Together with XmlIgnore on Changed, this keeps the edit flag out of saved data.
        /// </summary>
        [NonSerialized]
        private bool _changed;

        [XmlIgnore]
        public bool Changed {
            get { return _changed; }
            set {
                _changed = value;
                OnPropertyChanged(nameof(Changed));
            }
        }

        [NonSerialized]
        private bool _formEnabled = true;

        public List<ItemStruct> Items { get; set; } = new();

        [XmlIgnore]
        public bool FormEnabled {
            get { return _formEnabled; }
            set {
                _formEnabled = value;
                OnPropertyChanged(nameof(FormEnabled));
            }
        }

        #region function Code

        /// <summary>
        /// Loads words read from the servo. They are copied into the existing array when the
        /// lengths match and into a new array otherwise, so Shorts may return a different array
        /// after this call.
        /// </summary>
        public void SetShowValue(short[] val, bool onlyValue = false) {
            if(_showValue.Length != val.Length) {
                _showValue = new short[val.Length];
            }

            for(var i = 0; i < val.Length; i++) {
                _showValue[i] = val[i];
            }

            if(null != Items && Items.Count > 0) {
                // Matches by decimal strings, e.g. an option Value of 3 matches a decoded 3.0
                // because both print as "3". When nothing matches, _item becomes null.
                _item = Items.FirstOrDefault(x => x.Value.ToString().Equals(GetNumicValue().ToString()));
                OnPropertyChanged(nameof(Item));
            }
            // With onlyValue, the method returns before any range handling, project update or
            // ShowValue notification.
            if(onlyValue) {
                return;
            }

            //参数可读写
            if(!IsReadOnly) {
                //有上下限
                if(Min != 0 || Max != 0) {
                    //权限开了,不校验输入范围
                    if(AuthorityTypeExtensions.Contains(ProjectManager.Instance.AuthorityLevel, AuthorityType.Manufacture)) {
                        // Manufacture authority pushes the words to the project without checking
                        // the range.
                        ProjectManager.Instance.CurrentProject?.UpdatePara(SerialNumber, _showValue);
                    } else {
                        // Out-of-range values are clamped through SetValue with decimal parsing,
                        // e.g. Min 0, Max 100 and a read value of 150 store 100. SetValue then
                        // updates the project itself and raises SetValued.
                        var numvalue = GetNumicValue();
                        //设置小于下限的值
                        if(numvalue < Min) {
                            SetValue(Min.ToString(), out _, false);
                        }
                        //设置大于上限的值
                        else if(numvalue > Max) {
                            SetValue(Max.ToString(), out _, false);
                        }
                        //输入值正常
                        else {
                            ProjectManager.Instance.CurrentProject?.UpdatePara(SerialNumber, _showValue);
                        }
                    }
                } else {
                    // Min and Max both 0 mean no limits: the value goes to the project unchecked.
                    ProjectManager.Instance.CurrentProject?.UpdatePara(SerialNumber, _showValue);
                }
            }
            // Read-only items skip all of the above and only notify, so their words never reach
            // the project from this method.
            OnPropertyChanged(nameof(ShowValue));
        }

        /// <summary>
        /// 把伺服发送的值转化为界面需要显示的值。
        /// </summary>
        /// <returns></returns>
        private string GetValue() {
            //根据数据位数（16进制）量，和是否16进制表达等转为字符串，如P0-12
            return WordsHelper.Shorts2Show(_showValue, StartBit, BitLength, SerialNumber, IsHex, IsUnsigned, Type == ParameterType.CanOpen);
        }

        /// <summary>
        /// 获取数值
        /// </summary>
        /// <returns></returns>
        public double GetNumicValue() {
            // Decodes the bit field or multi-word value as a double; SetShowValue uses it for
            // option matching and clamping.
            return WordsHelper.Shorts2Double(_showValue, StartBit, BitLength, SerialNumber, IsUnsigned);
        }

        /// <summary>
        /// Encodes validated input into _showValue in place, choosing the encoding by the current
        /// word count, then pushes the words to the project and raises SetValued. Nothing changes
        /// when validation fails.
        /// </summary>
        private void SetValue(string val, out string msg, bool isConvertHex = true) {
            long value = 0;
            if(IsValueInvalid(val, out msg, ref value, isConvertHex)) {//从界面转伺服的值是否正确
                if(_showValue.Length == 1) {
                    // With a single word, the other bits are kept: only BitLength bits starting at
                    // StartBit are overwritten.
                    _showValue[0] = WordsHelper.BitWrite(_showValue[0], (short)value, StartBit, BitLength, false);
                } else if(_showValue.Length == 2) {//32位数据,脉冲数
                    // Two words are treated as one 32-bit value and encoded per serial number by
                    // WordsHelper.WritePulseParas.
                    var pulse = WordsHelper.WritePulseParas(SerialNumber, (int)value);
                    _showValue[0] = pulse[0];
                    _showValue[1] = pulse[1];
                } else {//长参数
                    // Any other length, including zero, is filled from the 64-bit value by
                    // WordsHelper.Long2Short and copied over word by word.
                    var shorts = new short[_showValue.Length];
                    WordsHelper.Long2Short(value, ref shorts);
                    for(var i = 0; i < shorts.Length; i++) {
                        _showValue[i] = shorts[i];
                    }
                }
                ProjectManager.Instance.CurrentProject?.UpdatePara(SerialNumber, _showValue);
                SetValued?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 输入的值正确且在范围内返回true，否则返回false
        /// </summary>
        /// <param name="value"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool IsValueInvalid(string value, out string errMsg, ref long val, bool isConvertHex = true) {
            //16进制描述
            if(IsHex && isConvertHex) {
                //解析为16进制数
                if(!HexValueParse(value, out errMsg, ref val)) {
                    return false;
                }
            } else {
                if(!DecValueParse(value, out errMsg, ref val)) {
                    return false;
                }
            }
            // These two paired parameters reject every multiple of 10000, including 0: 20000 fails
            // with InputValueWLimit, while 20001 passes. The raw text is re-read with
            // Convert.ToInt32 and overwrites the parsed value.
            if(SerialNumber == "P0-92～P0-93" || SerialNumber == "P0-94～P0-95") {
                val = Convert.ToInt32(value);
                if(val % 10000 == 0) {
                    errMsg = Resources.Properties.Resources.InputValueWLimit;
                    return false;
                }
            }
            return true;
        }

        private bool HexValueParse(string value, out string errMsg, ref long val) {
            errMsg = "";
            if(!WordsHelper.IsValidHexString(value)) {
                errMsg = Resources.Properties.Resources.InputValueERR;
                return false;
            }

            // The text is converted in base 16; range limits are skipped only when the authority
            // is exactly Manufacture.
            val = Convert.ToInt64(value, 16);
            if(AuthorityType.Manufacture != ProjectManager.Instance.AuthorityLevel) {
                // Max is compared as uint, so a Max of -1 admits every value up to 0xFFFFFFFF,
                // while Min is still compared as a signed value.
                if(val < Min || val > (uint)Max) {
                    errMsg = Resources.Properties.Resources.InputValueOutRange;
                    return false;
                }
            }

            return true;
        }

        private bool DecValueParse(string value, out string errMsg, ref long val) {
            errMsg = "";
            // Decimal text must fit in a long; Min and Max are then compared as signed values.
            if(!long.TryParse(value, out val)) {
                errMsg = Resources.Properties.Resources.InputValueERR;
                return false;
            }
            if(AuthorityType.Manufacture != ProjectManager.Instance.AuthorityLevel) {
                if(val < Min || val > Max) {
                    errMsg = Resources.Properties.Resources.InputValueOutRange;
                    return false;
                }
            }

            return true;
        }

        #endregion function Code

        #region Static Method

        /// <summary>
        /// The high hex digit picks the prefix letter (0 gives P, 1 gives U, 2 gives F, any other
        /// digit gives none). The next hex digit is the group, and the low byte becomes a two-digit
        /// decimal index. For example, 0x1A10 gives "1A10" and then "UA-16".
        /// </summary>
        public static string ModbusAddressToSerialNum(ushort val) {
            var hex = val.ToString("X4");
            string serialNumber = "";
            if(string.IsNullOrEmpty(hex)) {
                return hex;
            }

            char c = hex[0];
            switch(c) {
                case '0':
                serialNumber += "P"; break;
                case '1':
                serialNumber += "U"; break;
                case '2':
                serialNumber += "F"; break;
            }
            serialNumber += hex[1];
            int intvalue = Convert.ToInt32(hex.Substring(2, 2), 16);
            serialNumber += $"-{intvalue:D2}";
            return serialNumber;
        }

        /// <summary>
        /// Returns 0 unless the first character is a key of ConstValue.AddressDefines and the text
        /// is well formed. Any '.' or '～' suffix is dropped first, and every occurrence of the
        /// leading character is replaced by its mapped character. The halves around '-' then become
        /// the high byte (parsed as hex) and the low byte (parsed as decimal).
        /// </summary>
        public static ushort SerialNumToModbusAddress(string SerialNumber) {
            if(!ConstValue.AddressDefines.ContainsKey(SerialNumber[0])) {
                return 0;
            }
            var serials = SerialNumber.Split(new char[] { '.', '～' })[0].Replace(SerialNumber[0], ConstValue.AddressDefines[SerialNumber[0]]).Split('-');
            if(serials.Length != 2) {
                return 0;
            }
            if(!WordsHelper.IsValidHexString(serials[0]) || !WordsHelper.IsValidHexString(serials[1])) {
                return 0;
            }

            if(!byte.TryParse(serials[0], System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out byte modbusAddr)) {
                return 0;
            }
            if(!byte.TryParse(serials[1], out byte modbusSerial)) {
                return 0;
            }

            // For example, halves "01" and "05" give (1 << 8) + 5 = 261, which is 0x0105.
            var val = (ushort)((modbusAddr << 8) + modbusSerial);
            return val;
        }

        /// <summary>
        /// 获取开始位数和位数
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static Tuple<int, int> GetStartBitAndLength(string serialNumber) {
            var startBit = 0;
            var length = 0;
            //有点
            if(serialNumber.Contains('.')) {
                // A '.' suffix counts hex digits inside a word at four bits each: "P0-12.2" gives
                // start 8 and length 4, and "P0-12.1～3" gives start 4 and length 12. Digits that
                // cannot be parsed leave both values at 0.
                var temp = serialNumber.Split('.')[1];
                //长参数
                if(temp.Contains('～')) {
                    var intvals = temp.Split('～');
                    if(int.TryParse(intvals[0], out int val0) && int.TryParse(intvals[1], out int val1)) {
                        startBit = val0 * 4;
                        length = (val1 - val0 + 1) * 4;
                    }
                } else {
                    if(int.TryParse(temp, out int val0)) {
                        startBit = val0 * 4;
                        length = 4;
                    }
                }
            } else if(serialNumber.Contains('～')) {
                // A range without '.' spans whole 16-bit words from bit 0, e.g. "P0-92～P0-93"
                // gives a length of (93 - 92 + 1) * 16 = 32.
                var tempstrs = serialNumber.Split('～');
                var val0 = tempstrs[0].Split('-')[1];
                var val1 = tempstrs[1].Split('-')[1];
                if(int.TryParse(val0, out int v0) && int.TryParse(val1, out int v1)) {
                    length = (v1 - v0 + 1) * 16;
                }
            } else {
                // A plain serial number is one full word: start 0, length 16.
                length = 16;
            }
            return new Tuple<int, int>(startBit, length);
        }

        #endregion Static Method

        /// <summary>
        /// Re-raises notifications for the editable state, so bound views refresh after changes
        /// made without them, such as writes through Shorts or ResetFlag.
        /// </summary>
        public void UpdateShow() {
            OnPropertyChanged(nameof(ShowValue));
            OnPropertyChanged(nameof(FormEnabled));
            OnPropertyChanged(nameof(Changed));
            OnPropertyChanged(nameof(Items));
            OnPropertyChanged(nameof(Item));
        }

        /// <summary>
        /// Name and Unit are computed from project state such as PA_Value and the DDR and
        /// linear-motor flags, which raise nothing here, so callers refresh them with this method
        /// after such changes.
        /// </summary>
        public void UpdateTextShow() {
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Unit));
        }

        public void ResetFlag() {
            // Clears the flag without a notification, unlike the Changed setter.
            _changed = false;
        }

        /// <summary>
        /// Name and Unit are copied through their getters, so the clone stores the currently
        /// resolved text as fixed values and gets no ChangeName entries. Items and FitMode are the
        /// same list instances as the source's. SetShowValue runs without onlyValue, so cloning can
        /// clamp the value and push it to the current project.
        /// </summary>
        public RealParaItem Clone() {
            var crl = new RealParaItem {
                SerialNumber = SerialNumber,
                Name = Name,
                Unit = Unit,
                DefaultValue = DefaultValue,
                Max = Max,
                Min = Min,
                ModbusAddress = ModbusAddress,
                AxisFitMode = AxisFitMode,
                FitMode = FitMode,
                BitLength = BitLength,
                ChangeState = ChangeState,
                Description = Description,
                Hide = Hide,
                IsHex = IsHex,
                IsReadOnly = IsReadOnly,
                IsUnsigned = IsUnsigned,
                StartBit = StartBit,
                Type = Type,
                Items = Items,
                _item = Item,
                AdminType = AdminType,
                Changed = Changed,
                FormEnabled = FormEnabled
            };
            crl.SetShowValue(Shorts);
            return crl;
        }
    }
}
