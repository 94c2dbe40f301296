using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool.Tools;
using ServoView;
using static Servo.BaseTool.ConstValue;

namespace Servo.ViewModel
{
    /// <summary>
    /// 快速写入视图逻辑层
    /// </summary>
    public class FastWriteViewModel : BaseViewModel
    {
        private string _input;

        /// <summary>
        /// 输入文本
        /// </summary>
        public string InputText
        {
            get { return _input; }
            set
            {
                _input = value;
                RaisePropertyChanged(nameof(InputText));
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public FastWriteViewModel()
        {
        }

        /// <summary>
        /// 点击写入指令
        /// </summary>
        public ICommand WriteDataCommand
        {
            get
            {
                return new RelayCommand(WriteData);
            }
        }

        private void WriteData()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true
                || string.IsNullOrWhiteSpace(InputText))
            {
                return;
            }

            // Commands are split on CRLF only, so text with bare LF line breaks becomes a single
            // command and mostly fails the token checks below.
            string[] commands = InputText.Split("\r\n");
            var inputModelList = new List<InputDataModel>();
            foreach (var command in commands)
            {
                if (string.IsNullOrWhiteSpace(command))
                {
                    continue;
                }

                // Tokens are split on single spaces, so repeated spaces give empty tokens and
                // shift the address and value positions.
                string[] cmds = command.Trim().Split(' ');
                if (cmds.Length < 2)
                {
                    continue;
                }

                var model = new InputDataModel();

                if (cmds[0].ToUpper().Equals("SLEEP"))
                {
                    model.Type = InputDataEnum.Sleep;
                    // For SLEEP the array length carries the count from the second token, e.g.
                    // "SLEEP 100" gives an array of 100 zero elements; a line whose count is not
                    // a number from 0 to 32767 is not sent.
                    if (!short.TryParse(cmds[1], out var count) || count < 0) continue;
                    model.Value = new short[count];
                }
                else if (cmds[0].ToUpper().Equals("WRITE"))
                {
                    model.Type = InputDataEnum.Write;
                    if (cmds.Length < 3)
                    {
                        continue;
                    }
                    string address = cmds[1];
                    string Value = cmds[2];
                    if (address.ToUpper().StartsWith("0X"))
                    {
                        // A hex address is cut to 16 bits, so "0x12345" becomes 0x2345; a line whose
                        // address is not hex is not sent.
                        if (!int.TryParse(address[2..], System.Globalization.NumberStyles.AllowHexSpecifier, null, out var hexAddress)) continue;
                        model.Address = (ushort)hexAddress;
                    }
                    else
                    {
                        // Non-hex addresses are parameter names; a name that is not recognised
                        // leaves no bit length, and its line is not sent.
                        ConvertSerial(address, ref model);
                        if (model.BitLength == 0) continue;
                    }

                    // The value is parsed as hex when it has a 0X prefix and as decimal otherwise;
                    // a line whose value is not a number is not sent. A parameter of several words
                    // gets them all, a two-word one in the drive's encoding for it.
                    var isHex = Value.ToUpper().StartsWith("0X");
                    if (!long.TryParse(isHex ? Value[2..] : Value, isHex ? System.Globalization.NumberStyles.AllowHexSpecifier : System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out long value)) continue;
                    short[] shorts = new short[Math.Max(model.BitLength / 16, 1)];
                    WordsHelper.Long2Short(value, ref shorts);
                    model.Value = shorts.Length == 2 ? WordsHelper.WritePulseParas(address, (int)value) : shorts;
                }

                // The model is also added when the first token is neither SLEEP nor WRITE, in
                // which case it keeps its default Type.
                inputModelList.Add(model);
            }

            // The lines are carried out in order: SLEEP waits its count in ms, a field shorter than
            // a word is written into the word read back, anything else is written as it stands; a
            // line that is neither holds no value and is not sent.
            var project = ProjectManager.Instance.CurrentProject;
            foreach (var model in inputModelList)
            {
                if (model.Type == InputDataEnum.Sleep)
                {
                    Thread.Sleep(model.Value.Length);
                }
                else if (model.BitLength > 0 && model.BitLength < 16)
                {
                    var cur = project.ReadVals(model.Address, 1);
                    project.WriteSingle(model.Address, cur[0].BitWrite(model.Value[0], model.SubAddressStart, model.BitLength, false));
                }
                else if (model.Value != null)
                {
                    project.WriteSingle(model.Address, model.Value);
                }
            }
        }

        private void ConvertSerial(string SerialNumber, ref InputDataModel model)
        {
            if (!AddressDefines.ContainsKey(SerialNumber[0]))
            {
                return;
            }
            // Drops any ".n" or "～" suffix, swaps the leading letter for its AddressDefines text,
            // then splits on '-', so "P3-14.0" gives the two parts on either side of the dash.
            var result = SerialNumber.Split(new char[] { '.', '～' })[0].Replace(SerialNumber[0], AddressDefines[SerialNumber[0]]).Split('-');

            if (result.Length != 2)
            {
                return;
            }

            if (!WordsHelper.IsValidHexString(result[0])
                || !WordsHelper.IsValidHexString(result[1]))
            {
                return;
            }

            // The first part is read as hex but the second as decimal, so "-14" means 14, not
            // 0x14.
            if (!byte.TryParse(result[0], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out byte part0)
                || !byte.TryParse(result[1], out byte part1))
            {
                return;
            }

            // The group fills the high byte and the index the low byte.
            ushort start = (ushort)((part0 << 8) + part1);
            model.Address = start;

            //计算长度
            short[] shorts = new short[1];
            int startBit = 0;

            ///这几个特殊参数需要12位
            var list = new List<string>() { "U1-00", "U1-01" };
            // The 12-bit list covers U1-00, U1-01 and U1-16 to U1-53, and only an exact name match
            // counts.
            for (int i = 16; i < 54; i++)
            {
                list.Add($"U1-{i:D2}");
            }
            if (list.Contains(SerialNumber))
            {
                model.BitLength = 12;
            }
            else if (SerialNumber.Contains('.'))
            {
                string subSerial = SerialNumber.Split('.')[1];

                if (subSerial.Contains('～'))
                {
                    //P5-20.0～1
                    var range = subSerial.Split('～');
                    if (int.TryParse(range[0], out int subStart) && int.TryParse(range[1], out int subEnd))
                    {
                        // Each sub-index is one 4-bit digit, so "P5-20.0～1" starts at bit 0 and is
                        // 8 bits long.
                        startBit = subStart * 4;
                        model.BitLength = (subEnd - subStart + 1) * 4;
                    }
                }
                else
                {
                    //P3-14.0
                    if (int.TryParse(subSerial, out int subStart))
                    {
                        startBit = subStart * 4;
                        model.BitLength = 4;
                    }
                }
            }
            else if (SerialNumber.Contains('～'))
            {
                var range = SerialNumber.Split('～');
                string first = range[0].Split('-')[1];
                string second = range[1].Split('-')[1];
                if (int.TryParse(first, out int firstNum) && int.TryParse(second, out int secondNum))
                {
                    // A parameter range spans whole 16-bit words, e.g. "P3-28～P3-31" gives 4 words
                    // and BitLength 64; if either bound fails to parse, it stays one word.
                    shorts = new short[secondNum - firstNum + 1];
                }
                model.BitLength = shorts.Length * 16;
            }
            else
            {
                //正常参数
                shorts = new short[1];
                model.BitLength = 16;
            }

            model.SubAddressStart = startBit;
        }
    }

    public class InputDataModel
    {
        public ushort Address { get; set; }

        public int SubAddressStart { get; set; }

        public int BitLength { get; set; }

        public short[] Value { get; set; }

        public InputDataEnum Type { get; set; }
    }
}
