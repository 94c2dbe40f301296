/*
 * Lets the user type a short script of READ, WRITE and SLEEP lines, check it, and run it against
 * the running project's drive. Check and Write both read the text line by line through CheckCmds,
 * which turns each line into a CommandEntity, using GenAdderss for addresses and GenValue for
 * values. Check only reports the lines that fail to parse. Write runs only when every line parses,
 * and then executes the commands in order on a background task, appending each outcome to Result.
 * IsEnable is cleared for the length of either run and set again at its end.
 */
using System.IO;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using Servo.ViewModel;

using System.Globalization;
using System.Windows.Input;

namespace ServoView.ViewModel.ParamConfig
{
    public class CoiledRWViewModel : BaseViewModel
    {
        private string _input = "";
        private bool _isEnable = true; 

        public string Input
        {
            get { return _input??""; }
            set
            {
                _input = value;
                this.RaisePropertyChanged(nameof(Input));
            }
        }

        private string? _result;
        public string? Result
        {
            get { return _result; }
            set
            {
                _result = value;
                this.RaisePropertyChanged(nameof(Result));
            }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                this.RaisePropertyChanged(nameof(IsEnable));
            }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand; it holds no state, so every
        /// instance behaves the same.
        /// </summary>
        public ICommand CheckCommand => new RelayCommand(Check);

        public ICommand WriteCommand => new RelayCommand(Write);

        private void Check()
        {
            // Parsing runs on a thread-pool task that is not awaited, so the command returns at
            // once and the view stays responsive.
            Task.Factory.StartNew(() => { CheckCmd(); });
        }

        private void SetBtns(bool flag)
        {
            IsEnable = flag;
        }

        private void CheckCmd()
        {
            SetBtns(false);

            // Only the text as a whole is trimmed, so each line keeps its own leading spaces.
            // CheckCmds tests the keyword on the untrimmed line, so a line that starts with a
            // space is listed as an error.
            string txt = Input.Trim();

            var lines = new List<string>();
            using (StringReader stringReader = new StringReader(txt))
            {
                string? line;
                while ((line = stringReader.ReadLine()) != null)
                {
                    var cmd = CheckCmds(line);
                    if(!cmd.Item1)
                        lines.Add(line);
                }
            }

            // Result is cleared and then set to one of two things: a localized header followed by
            // the failing lines joined by newlines, or a localized no-error message.
            Result = string.Empty;
            if (lines.Count > 0)
            {
                Result = LanguageManager.Instance.GetResoucesString("错误行\n") + string.Join('\n', lines);
            }
            else
            {
                Result = LanguageManager.Instance.GetResoucesString("无错误");
            }
            SetBtns(true);
        }

        //检查命令是否正确
        private (bool, CommandEntity) CheckCmds(string text)
        {
            // Returns a success flag and the parsed command, and fills the entity only on success.
            // A blank or whitespace-only line counts as valid and yields an empty CommandEntity.
            // Such lines therefore pass Check, and ExecCommand adds them to its command list.
            bool result = true;
            CommandEntity item = new CommandEntity();

            if (string.IsNullOrWhiteSpace(text))
            {
                return (result, item);
            }

            // Tokens are split on single spaces, so doubled spaces make empty tokens: WRITE P0-01
            // 5 gives four parts and fails the count test. Uppercasing lets hex digits and the 0X
            // prefix be typed in either case.
            var args = text.Trim().ToUpper().Split(' ');

            // WRITE needs exactly an address token and a value token, and the line is valid only
            // when both parse; SerialNo keeps the uppercased address token.
            if (text.ToUpper().StartsWith("WRITE") && args.Length == 3)
            {
                var add = GenAdderss(args[1]);
                var val = GenValue(args[2]);
                result = add.Item1 && val.Item1;

                if (result)
                {
                    item.Command = CommandType.Write;
                    item.Address = add.Item2;
                    item.Value = val.Item2;
                    item.SerialNo = args[1];
                }
                return (result, item);
            }
            else if (text.ToUpper().StartsWith("READ") && args.Length == 2)
            {
                var add = GenAdderss(args[1]);
                // The start bit and bit length come from the same token through RealParaItem and
                // are stored only on success. ExecCommand later uses BitLength to decide how many
                // registers to read.
                var sbl = RealParaItem.GetStartBitAndLength(args[1]);
                result = add.Item1;
                if (result)
                {
                    item.Command = CommandType.Read;
                    item.Address = add.Item2;
                    item.StartBit = sbl.Item1;
                    item.BitLength = sbl.Item2;
                    item.SerialNo = args[1];
                }

                return (result, item);
            }
            else if (text.ToUpper().StartsWith("SLEEP") && args.Length == 2)
            {
                // SLEEP takes one value, parsed like a WRITE value, so the delay is limited to the
                // short range; no address or SerialNo is set.
                var val = GenValue(args[1]);
                result = val.Item1;
                if (result)
                {
                    item.Command = CommandType.Sleep;
                    item.Value = val.Item2;
                }
            }
            else
            {
                // Any other keyword, or a known keyword with the wrong number of tokens, is
                // invalid.
                result = false;
            }

            return (result, item);
        }

        /// <summary>
        /// Parses an address token. A token starting with P is a parameter serial number mapped by
        /// RealParaItem.SerialNumToModbusAddress, and it is reported valid whatever that call
        /// returns. Any other token is a raw register number: 0X1A reads as hex 26 and 100 as
        /// decimal 100. Non-numeric text, or a value outside 0..65535, fails.
        /// </summary>
        private (bool, ushort) GenAdderss(string addr)
        {
            bool result = true;
            ushort add = 0;
            addr = addr.ToUpper();
            if (addr.StartsWith("P"))
            {
                // An ASCII ~ becomes the full-width ～ used in ranged serial numbers such as
                // P5-29.0～1, so either form can be typed.
                add = RealParaItem.SerialNumToModbusAddress(addr.Replace('~', '～'));
            }
            else
            {
                NumberStyles style = addr.StartsWith("0X") ? NumberStyles.HexNumber : NumberStyles.Integer;
                // Every 0X is removed, not only a leading one, before parsing with the current
                // culture.
                result = ushort.TryParse(addr.Replace("0X", ""), style, NumberFormatInfo.CurrentInfo, out add);
            }

            return (result, add);
        }

        /// <summary>
        /// Parses a signed 16-bit value. Decimal text must lie in -32768..32767, so 40000 fails.
        /// Hex text is taken as the raw 16 bits, so 0xFFFF gives -1 and 0x8000 gives -32768.
        /// </summary>
        private (bool, short) GenValue(string val)
        {
            short v = 0;
            NumberStyles style = val.ToUpper().StartsWith("0X") ? NumberStyles.HexNumber : NumberStyles.Integer;
            var result = short.TryParse(val.ToUpper().Replace("0X", ""), style, NumberFormatInfo.CurrentInfo, out v);

            return (result, v);
        }

        private void Write()
        {
            var prj = ProjectManager.Instance.CurrentProject;
            // Returns without any message unless a project is open and running.
            if (prj == null || prj.IsRunning != true)
            {
                return;
            }
            Task.Factory.StartNew(() => { ExecCommand(); });
        }

        private void ExecCommand()
        {
            SetBtns(false);
            try
            {
            // Every line is parsed before anything is sent. A single bad line stops the whole
            // script, and only the failing lines are shown, here joined by commas.
            var itemBt = new List<CommandEntity>();
            string txt = Input.Trim();

            var lines = new List<string>();
            using (StringReader stringReader = new StringReader(txt))
            {
                string? line;
                while ((line = stringReader.ReadLine()) != null)
                {
                    var cmd = CheckCmds(line);
                    if (!cmd.Item1)
                    {
                        lines.Add(line);
                    }
                    else
                    {
                        itemBt.Add(cmd.Item2);
                    }
                }
            }

            // Result grows with +=, and each assignment raises PropertyChanged, so the view shows
            // output line by line as commands finish.
            Result = string.Empty;
            if (lines.Count > 0)
            {
                Result = LanguageManager.Instance.GetResoucesString("错误行") + string.Join(',', lines);
            }
            else
            {
                foreach (var item in itemBt)
                {
                    if (item.Command == CommandType.Write)
                    {
                        ProjectManager.Instance.CurrentProject.WriteSingle(item.Address, item.Value);
                        Result += LanguageManager.Instance.GetResoucesString("执行") + $" {item.Command.ToString()} {item.Address.ToString()} {item.Value.ToString()}" + "\n";
                    }
                    else if (item.Command == CommandType.Sleep)
                    {
                        // Blocks this worker thread for Value milliseconds; SLEEP 500, for
                        // example, waits half a second before the next command.
                        Thread.Sleep((int)item.Value);
                        Result += LanguageManager.Instance.GetResoucesString("执行") + $" {item.Command.ToString()} {item.Address.ToString()} {item.Value.ToString()}" + "\n";
                    }
                    else if (item.Command == CommandType.Read)
                    {
                        // Register count for the bit length, rounded up to whole 16-bit words: 16
                        // bits gives 1, 17 gives 2 and 32 gives 2. A length of 0 still gives 1,
                        // because -1/16 truncates to 0.
                        ushort adds = (ushort)(((item.BitLength - 1) / 16) + 1);
                        var rvals = ProjectManager.Instance.CurrentProject.ReadVals(item.Address, adds);
                        // If the project knows the parameter, its own bit range and hex and
                        // unsigned settings format the value. Otherwise the range parsed from the
                        // token is used, with every flag false.
                        var prm = ProjectManager.Instance.CurrentProject?.GetParamInfo(item.SerialNo);
                        if (prm == null)
                        {
                            Result += item.SerialNo + " : " + WordsHelper.Shorts2Show(rvals, item.StartBit, item.BitLength, item.SerialNo, false, false, false);
                        }
                        else
                        {
                            Result += item.SerialNo + " : " + WordsHelper.Shorts2Show(rvals, prm.StartBit, prm.BitLength, item.SerialNo, prm.IsHex, prm.IsUnsigned, false);
                        }
                        Result += "\n";
                    }
                }
                Result += LanguageManager.Instance.GetResoucesString("完成");
            }
            }
            catch (Exception ex)
            {
                // An exception skips the remaining commands. Commands already run stay applied,
                // and the exception message is appended after their output.
                Result += ex.Message;
            }
            finally
            {
                // Runs on every path, so the buttons come back even after an exception.
                SetBtns(true);
            }
        }
    }

    /// <summary>
    /// One parsed script line. Address and Value serve WRITE, Value alone serves SLEEP, and
    /// Address, StartBit and BitLength serve READ. SerialNo holds the address token for READ and
    /// WRITE and stays null for SLEEP.
    /// </summary>
    public class CommandEntity
    {
        public CommandType Command { get; set; }
        public ushort Address { get; set; }
        public short Value { get; set; }

        public int StartBit { get; set; }

        public int BitLength { get; set; }

        public string SerialNo { get; set; }
    }
}
