/*
 * Turns one parameter definition read from XML into a RealParaItem. ConvertParam fills blank
 * numeric texts with "0" and parses the default, minimum and maximum as hex or decimal. It then
 * runs the helpers in turn: alternate names, axis mode through the caller's function, description,
 * communication address, drop-down entries from language resources, bit position and width, and
 * applicable modes. Any exception along the way is reported and turns into a null result.
 */
using System;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using System.Linq;
using System.Collections.Generic;

namespace Servo.Project.Utility
{
    public class XMLParaItem
    {
        // 可变部分
        private const string _changeName = "[可变名称]";
        public  string SerialNumber { get; set; }
        public  string Name { get; set; }
        public  string Description { get; set; }
        public  string Unit { get; set; }
        public  string DefaultValue { get; set; }
        public  bool IsHex { get; set; }
        public  bool IsUnsigned { get; set; }
        public  bool IsWR { get; set; }//读/写
        public  bool Hide { get; set; }
        public  string Min { get; set; }
        public  string Max { get; set; }
        public  string ComBoxName { get; set; }
        public  int ChangeState { get; set; }
        public string FitMode { get; set; }
        public int AxisFitMode { get; set; }
        public int AdminType { get; set; }

        /// <summary>
        /// func receives the converted serial number and the XML AxisFitMode and returns the value
        /// stored on the result. alarmList names serials that GetStartBitAndLength gives 12 bits
        /// and decimal display.
        /// </summary>
        public RealParaItem ConvertParam(Func<string, int, int> func, List<string> alarmList)
        {
            try
            {
                // Blank DefaultValue, Min and Max are rewritten to "0" on this object itself, so
                // the call changes the definition as well as building the result.
                if (string.IsNullOrWhiteSpace(this.DefaultValue))
                {
                    this.DefaultValue = "0";
                }

                if (string.IsNullOrWhiteSpace(this.Min))
                {
                    this.Min = "0";
                }

                if (string.IsNullOrWhiteSpace(this.Max))
                {
                    this.Max = "0";
                }


                // The ASCII "~" becomes the full-width "～" first, because GetAddress and
                // GetStartBitAndLength split on the full-width form and the axis function receives
                // the converted text. A Unit with a line break after its first character keeps
                // only its second line ("A\nB" gives "B"), and a null Unit shows as "-". Hex
                // fields parse in base 16, so "1F" becomes 31.
                RealParaItem realpara = new RealParaItem()
                {
                    SerialNumber = this.SerialNumber.Replace("~", "～"), //替换显示
                    Unit = this.Unit == null ? "-" : this.Unit.IndexOf("\n", StringComparison.Ordinal) > 0 ? this.Unit.Split('\n')[1] : this.Unit,
                    DefaultValue = this.IsHex ? Convert.ToInt32(this.DefaultValue, 16) : Convert.ToInt32(this.DefaultValue),
                    Min = this.IsHex ? Convert.ToInt64(this.Min, 16) : Convert.ToInt64(this.Min),
                    Max = this.IsHex ? Convert.ToInt64(this.Max, 16) : Convert.ToInt64(this.Max),
                    IsHex = this.IsHex,
                    IsUnsigned = this.IsUnsigned,
                    ChangeState = this.ChangeState,
                    IsReadOnly = true,
                    Hide = this.Hide,
                    AdminType = this.AdminType,
                    Type = ParameterType.Normal,
                };


                /// 转换名称
                ConvertName(ref realpara);

                // 转换轴
                realpara.AxisFitMode = func.Invoke(realpara.SerialNumber, this.AxisFitMode);


                // 转换描述
                GetDescription(realpara);

                // 转换地址
                realpara.ModbusAddress = GetAddress(realpara.SerialNumber);

                //转换下拉框
                GetComboxStruct(realpara);

                // 获取起始位和长度
                GetStartBitAndLength(realpara, alarmList);

                // 获取适用模式
                GetFitMod(realpara);

                // IsReadOnly starts as true in the initializer and is set from IsWR only here,
                // after all helpers have run.
                realpara.IsReadOnly = !this.IsWR;

                // These two register ranges are forced to signed whatever the XML says.
                if (realpara.SerialNumber == "U0-57～U0-60" || realpara.SerialNumber == "U0-94～U0-97")
                {
                    realpara.IsUnsigned = false;
                }

                return realpara;
            }
            catch (Exception e)
            {
                // Any failure, such as a non-numeric DefaultValue or drop-down prefix, shows a
                // message naming the serial number, logs the exception and returns null, so
                // callers must skip null items.
                CustomView.Message.Show("转换参数报错:" + this.SerialNumber);
                LogHelper.Error("转换参数报错:" + this.SerialNumber, e);
                return null;
            }



        }

        /// <summary>
        /// Name is copied as is. When it starts with _changeName, every following line of the form
        /// numbers:text fills ChangeName, with ASCII or full-width colon and comma accepted. For
        /// example, lines "1,3:Speed" and "2：Torque" map 1 and 3 to Speed and 2 to Torque. Parts
        /// that are not integers are skipped, and a repeated number keeps the last text.
        /// </summary>
        private void ConvertName(ref RealParaItem item)
        {
            item.Name = Name;
            if (!Name.StartsWith(_changeName)) return;

            item.ChangeName.Clear();

            foreach (var row in Name.Split('\n').Skip(1))
            {
                int index = row.IndexOfAny(new[] { ':', '：' });
                if (index > 0)
                {
                    string[] serials = row.Substring(0, index).Split(new[] { ',', '，' }); // 支持，分割
                    string realName = row.Substring(index + 1);
                    foreach (var s in serials)
                    {
                        if (int.TryParse(s,out int sn))
                        {
                            if (!item.ChangeName.ContainsKey(sn))
                            {
                                item.ChangeName.Add(sn,realName);
                            }
                            else
                            {
                                item.ChangeName[sn] = realName;
                            }
                        }
                    }
                }

            }
        }
            
        /// <summary>
        /// 获取描述
        /// </summary>
        private void GetDescription(RealParaItem item)
        {
            // An empty Description leaves the item's existing description untouched.
            if (string.IsNullOrEmpty(Description)) return;
            item.Description = Description;
        }

        /// <summary>
        /// 获取通讯地址
        /// </summary>
        private ushort GetAddress(string serialNo)
        {
            // Text after a '.' or '～' is dropped, the first character is replaced through
            // AddressDefines, and the rest must split on '-' into two hex-valid parts. The first
            // part gives the high byte in hex and the second the low byte in decimal, so text that
            // becomes "12-47" gives (0x12 << 8) + 47 = 4655. Any failed check or byte overflow
            // gives 0.
            if (!ConstValue.AddressDefines.ContainsKey(serialNo[0])) return 0;
            var strArr = serialNo.Split(new[] { '.', '～' })[0].Replace(serialNo[0], ConstValue.AddressDefines[serialNo[0]]).Split('-');
            if (strArr.Length != 2) return 0;

            if (!strArr[0].IsValidHexString() || !strArr[1].IsValidHexString()) return 0;
            return byte.TryParse(strArr[0], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out byte high) && byte.TryParse(strArr[1], out byte low) ? 
                (ushort)((high << 8) + low) : (ushort)0;
        }

        /// <summary>
        /// 转换下拉框
        /// </summary>
        private void GetComboxStruct(RealParaItem item)
        {
            // Rebuilds Items only when the resource text has at least two lines. Spaces are
            // removed and the first empty line ends the list. The tag is the number before the
            // first '-', ':' or '：', in hex when IsHex, so "1:On" gives 1. A leading minus is read
            // as a sign ("-1:Back" gives -1), and a line with no later separator is parsed whole,
            // falling back to 0.
            if (ComBoxName == null) return;
            string[] items = LanguageManager.Instance.GetResoucesString(ComBoxName).Split('\n');
            if (items.Length <= 1) return;

            item.Items.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Replace(" ", "");

                if (items[i] == "") break;

                string Text = items[i];
                int index = Text.IndexOfAny(new[] { '-', '：', ':' });
                int tag = 0;
                if (index > 0)
                {
                    string s = Text.Substring(0, 1) != "\n" ? Text.Substring(0, index) : Text.Substring(1, index - 1);
                    tag = IsHex ? Convert.ToInt32(s, 16) : Convert.ToInt32(s);
                }
                else
                {
                    int tempindex = Text.IndexOfAny(new[] { '-', '：', ':' }, 1);
                    if (Text.Substring(0, 1) == "-"  && tempindex > 0) 
                    {
                        string s = Text.Substring(0, tempindex);
                        tag = IsHex ? Convert.ToInt32(s, 16) : Convert.ToInt32(s);
                    }
                    else
                    {
                        int.TryParse(Text, IsHex ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int result);
                        tag = result;
                    }
                }
                item.Items.Add(new ItemStruct(Text, tag));

            }
        }

        /// <summary>
        /// 获取起始位置和长度
        /// </summary>
        private void GetStartBitAndLength(RealParaItem item, List<string> alarmList)
        {
            // After a '.', positions count in 4-bit digits: ".2" gives StartBit 8 and 4 bits, and
            // ".1～2" gives StartBit 4 and 8 bits. A range without a dot such as "U0-57～U0-60"
            // spans 60 - 57 + 1 = 4 registers, or 64 bits. Any other serial is one 16-bit
            // register. SetShowValue then receives a zeroed buffer with the matching register
            // count.
            short[] cache = new short[1];
            int startbit = 0;
            if (alarmList.Contains(item.SerialNumber))
            {
                item.BitLength = 12;
                item.IsHex = false;
            }
            else if (item.SerialNumber.Contains('.'))
            {
                string bits = item.SerialNumber.Split('.')[1];
                if (bits.Contains('～'))
                {
                    string[] temp = bits.Split('～');
                    if (Int32.TryParse(temp[0], out int start) && Int32.TryParse(temp[1], out int end))
                    {
                        startbit = start * 4;
                        item.BitLength = (end - start + 1) * 4;
                    }
                }
                else
                {
                    if (Int32.TryParse(bits, out int pos))
                    {
                        startbit = pos * 4;
                        item.BitLength = 4;
                    }
                }
            }
            else if (item.SerialNumber.Contains('～'))
            {
                string[] temp = item.SerialNumber.Split('～');
                string startno = temp[0].Split('-')[1];
                string endno = temp[1].Split('-')[1];
                if (Int32.TryParse(startno, out int start) && Int32.TryParse(endno, out int end))
                {
                    cache = new short[end - start + 1];
                }
                item.BitLength = cache.Length * 16;
            }
            else
            {
                cache = new short[1];
                item.BitLength = 16;
            }
            item.StartBit = startbit;
            item.SetShowValue(cache, false);
        }

        /// <summary>
        /// 获取是否受适用模式控制
        /// </summary>
        private void GetFitMod(RealParaItem item)
        {
            // FitMode is a '|'-separated list of integers, so "0|2" adds 0 and 2. Non-numeric
            // pieces are skipped, and entries are appended without clearing item.FitMode first.
            if (FitMode == null) return;
            foreach (var fitmod in FitMode.Split('|'))
            {
                 if(int.TryParse(fitmod, out int cache))
                {
                    item.FitMode.Add(cache);
                }
            }
        }
    }
}
