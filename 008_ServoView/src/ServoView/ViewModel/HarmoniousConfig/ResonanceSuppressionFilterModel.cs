/*
 * A view model for one resonance suppression filter: an on/off switch plus frequency, bandwidth
 * and depth values, each tied to a parameter serial number that InitForm stores. InitForm fills
 * the values either from stored offline values or, when the project is running, from a list read
 * from the device. Open toggles only the switch. Write range-checks the three values and writes
 * them together with the switch set on. Restore writes the defaults with the switch set off. Each
 * of these commands pauses the owner's timer through TimerAction before touching the device and
 * resumes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Project.Utility;
using Servo.ViewModel;

namespace ServoView.ViewModel.HarmoniousConfig
{
    public class ResonanceSuppressionFilterModel : BaseViewModel
    {
        private byte _slaveAdd;
        private int _freq = 0;
        private int _bandWidth = 0;
        private int _depth = 0;
        /// <summary>
        /// These flags are set by the Freq, BandWidth and Depth setters when a value actually
        /// differs. They are cleared after every load, write and restore, so they mark edits not
        /// yet written.
        /// </summary>
        private bool _changed1 = false;
        private bool _changed2 = false;
        private bool _changed3 = false;
        private bool _enabled = false;
        private bool _isOpen = false;
        private string _openTxt = string.Empty;
        private string _groupTxt;

        /// <summary>
        /// This is called with false before a device write and with true in the finally block, so
        /// the owner can stop processing its timer data during the write. When it is null, no
        /// pausing happens.
        /// </summary>
        public Action<bool> TimerAction { get; set; }

        public int Freq
        {
            get { return _freq; }
            set
            {
                // The flag is raised only on a real change. For example, setting Freq to 500 while
                // it is already 500 leaves IsChanged1 as it was, but a notification is still
                // raised.
                if (_freq != value)
                    IsChanged1 = true;
                _freq = value;
                RaisePropertyChanged("Freq");
            }
        }

        public int BandWidth
        {
            get { return _bandWidth; }
            set
            {
                if (_bandWidth != value)
                    IsChanged2 = true;
                _bandWidth = value;
                RaisePropertyChanged("BandWidth");
            }
        }

        public int Depth
        {
            get { return _depth; }
            set
            {
                if (_depth != value)
                    IsChanged3 = true;
                _depth = value;
                RaisePropertyChanged("Depth");
            }
        }

        public bool IsChanged1
        {
            get { return _changed1; }
            set
            {
                _changed1 = value;
                RaisePropertyChanged("IsChanged1");
            }
        }

        public bool IsChanged2
        {
            get { return _changed2; }
            set
            {
                _changed2 = value;
                RaisePropertyChanged("IsChanged2");
            }
        }
        public bool IsChanged3
        {
            get { return _changed3; }
            set
            {
                _changed3 = value;
                RaisePropertyChanged("IsChanged3");
            }
        }
        /// <summary>
        /// After each load or command, this is set to the switch state (true only when the filter
        /// is open).
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Raises a change notification so that setting it after binding updates the view.
        /// </summary>
        private bool _openEnabled = false;
        public bool OpenEnabled
        {
            get { return _openEnabled; }
            set
            {
                _openEnabled = value;
                RaisePropertyChanged("OpenEnabled");
            }
        }

        /// <summary>
        /// The getter ignores _openTxt and derives the text from _isOpen, returning Close while the
        /// filter is open and Open while it is closed. Code that changes _isOpen therefore raises
        /// "OpenTxt" itself.
        /// </summary>
        public string OpenTxt
        {
            get
            {
                if (_isOpen)
                    return Servo.Resources.Properties.Resources.Close;
                else
                    return Servo.Resources.Properties.Resources.Open;
            }
            set
            {
                _openTxt = value;
                RaisePropertyChanged("OpenTxt");
            }
        }

        public string GroupName
        {
            get
            {
                return _groupTxt;
            }
            set
            {
                _groupTxt = value;
                RaisePropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// Each read of these properties builds a new RelayCommand around the same private method.
        /// </summary>
        public ICommand OpenCommand => new RelayCommand(Open);
        public ICommand WriteCommand => new RelayCommand(Write);
        public ICommand RestoreCommand => new RelayCommand(Restore);

        public ResonanceSuppressionFilterModel()
        {
        }

        /// <summary>
        /// This is scratch storage. Write overwrites it with each parameter's info in turn, so it
        /// only holds the most recent one looked up.
        /// </summary>
        private RealParaItem _r = new RealParaItem();
        private string _resonanceFilter = string.Empty;
        private string _resonanceFilterFre = string.Empty;
        private string _resonanceBandwidth = string.Empty;
        private string _resonanceDepth = string.Empty;

        /// <summary>
        /// This must run before any command, because it stores the four serial numbers the commands
        /// use. Values are parsed with int.Parse and are not wrapped in a try here, so a
        /// non-numeric offline value throws to the caller.
        /// </summary>
        public void InitForm(byte slaveAdd, string switch1, string frequency, string bandWidth, string depth, string title, List<ServoParaVal> servoParas)
        {
            _slaveAdd = slaveAdd;
            _resonanceFilter = switch1;
            _resonanceFilterFre = frequency;
            _resonanceBandwidth = bandWidth;
            _resonanceDepth = depth;
            GroupName = title;
            // This resets the button text to Open before any value is read, so a failed read does
            // not leave the previous group's state showing.
            _isOpen = false;
            RaisePropertyChanged("OpenTxt");
            //判断当前项目与参数是否在线
            bool isProjectOnline = ProjectManager.Instance.CurrentProject != null &&
                                   ProjectManager.Instance.CurrentProject.IsExistParam(_resonanceFilter) &&
                                   ProjectManager.Instance.CurrentProject.IsExistParam(_resonanceFilterFre) &&
                                   ProjectManager.Instance.CurrentProject.IsExistParam(_resonanceBandwidth) &&
                                   ProjectManager.Instance.CurrentProject.IsExistParam(_resonanceDepth);
            // The switch button is enabled only when a current project exists and all four
            // parameters exist in it.
            OpenEnabled = isProjectOnline;
            // Offline values are used when the parameters are not all present, and also when they
            // are present but the project is not running. Only a running project with all four
            // parameters reads from servoParas.
            if (!isProjectOnline || ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Freq = int.Parse(ParamReader.ReadOfflineStringVal(_resonanceFilterFre));
                BandWidth = int.Parse(ParamReader.ReadOfflineStringVal(_resonanceBandwidth));
                Depth = int.Parse(ParamReader.ReadOfflineStringVal(_resonanceDepth));
                // Only the exact value 1 counts as open; 0, 2 or any other number is treated as
                // closed.
                _isOpen = int.Parse(ParamReader.ReadOfflineStringVal(_resonanceFilter)) == 1 ? true : false;
                RaisePropertyChanged("OpenTxt");
                Enabled = _isOpen;
                // The setters above set the change flags whenever the loaded values differ from
                // the previous ones, so the flags are cleared afterwards to mark the form as
                // unedited.
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            else
            {
                InitReadData(servoParas);
            }
        }

        /// <summary>
        /// First throws when a serial number is missing from servoParas, and the catch shows that
        /// message. Values assigned before the failure stay in place and their change flags stay
        /// set. For example, if the bandwidth entry is missing, Freq is already updated and
        /// IsChanged1 may remain true.
        /// </summary>
        public void InitReadData(List<ServoParaVal> servoParas)
        {
            try
            {
                ServoParaVal paraVal = servoParas.First(x => x.SerialNumber == _resonanceFilterFre);
                Freq = int.Parse(ParamReader.ReadStringVal(paraVal));
                paraVal = servoParas.First(x => x.SerialNumber == _resonanceBandwidth);
                BandWidth = int.Parse(ParamReader.ReadStringVal(paraVal));
                paraVal = servoParas.First(x => x.SerialNumber == _resonanceDepth);
                Depth = int.Parse(ParamReader.ReadStringVal(paraVal));
                paraVal = servoParas.First(x => x.SerialNumber == _resonanceFilter);
                _isOpen = int.Parse(ParamReader.ReadStringVal(paraVal)) == 1 ? true : false;
                RaisePropertyChanged("OpenTxt");
                Enabled = _isOpen;
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            catch (Exception ex)
            {
                Message.Show(ex.Message);
            }
        }

        /// <summary>
        /// The switch is toggled on the device with a single write of 1 or 0. The local state and
        /// text change only after WriteSingle returns. An exception is printed to the console and
        /// rethrown, and the finally block still resumes the timer.
        /// </summary>
        private void Open()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // 停止定时器处理数据
                TimerAction?.Invoke(false);
                if (!_isOpen)
                {
                    ServoParaVal cmd = new ServoParaVal(_resonanceFilter, 1);
                    ProjectManager.Instance.CurrentProject.WriteSingle(cmd, false);
                    Message.Show(LanguageManager.Instance.GetResoucesString("打开成功！"));
                    _isOpen = true;
                }
                else
                {
                    ServoParaVal cmd = new ServoParaVal(_resonanceFilter, 0);
                    ProjectManager.Instance.CurrentProject.WriteSingle(cmd, false);
                    Message.Show(LanguageManager.Instance.GetResoucesString("关闭成功！"));
                    _isOpen = false;
                }
                RaisePropertyChanged("OpenTxt");
                Enabled = _isOpen;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                TimerAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Each value is checked inclusively against its parameter's Min and Max. For example, with
        /// Min 50 and Max 5000, a Freq of 6000 or 49 is rejected while 5000 passes. A rejected
        /// value returns from inside the try, so the finally block still resumes the timer and
        /// nothing is written.
        /// </summary>
        private void Write()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // 停止定时器处理数据
                TimerAction?.Invoke(false);
                // Info is fetched per parameter just before its check, and _r is reused for each.
                _r = ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceFilterFre);
                int fre = Freq;
                if (fre > _r.Max || fre < _r.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("共振抑制滤波器频率设置值超出范围！！！"));
                    return;
                }

                _r = ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceBandwidth);
                int band = BandWidth;
                if (band > _r.Max || band < _r.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("共振抑制滤波器带宽设置值超出范围！！！"));
                    return;
                }

                _r = ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceDepth);
                int depth = Depth;
                if (depth > _r.Max || depth < _r.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("共振抑制滤波器深度设置值超出范围！！！"));
                    return;
                }
                // The switch is written as 1 in the same batch as the values, so a successful
                // Write always leaves the filter open on the device as well as in the view.
                List<ServoParaVal> cmds = new List<ServoParaVal>() { new ServoParaVal(_resonanceFilter, 1), new ServoParaVal(_resonanceFilterFre, fre), new ServoParaVal(_resonanceBandwidth, band), new ServoParaVal(_resonanceDepth, depth) };
                ProjectManager.Instance.CurrentProject.WriteParams(cmds, false);
                Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
                // The local state is updated only after WriteParams returns without throwing.
                _isOpen = true;
                RaisePropertyChanged("OpenTxt");
                Enabled = true;
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                TimerAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Restore writes the switch as 0 and each value's DefaultValue from the project's
        /// parameter info in one batch, then mirrors those defaults in the view.
        /// </summary>
        private void Restore()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // 停止定时器处理数据
                TimerAction?.Invoke(false);
                List<ServoParaVal> cmds = new List<ServoParaVal>() { new ServoParaVal(_resonanceFilter, 0), new ServoParaVal(_resonanceFilterFre, ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceFilterFre).DefaultValue), new ServoParaVal(_resonanceBandwidth, ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceBandwidth).DefaultValue), new ServoParaVal(_resonanceDepth, ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceDepth).DefaultValue) };
                ProjectManager.Instance.CurrentProject.WriteParams(cmds, false);

                Message.Show(LanguageManager.Instance.GetResoucesString("参数重置成功！"));
                // Assigning the defaults through the setters can mark the change flags, which are
                // cleared a few lines below.
                Freq = ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceFilterFre).DefaultValue;
                BandWidth = ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceBandwidth).DefaultValue;
                Depth = ProjectManager.Instance.CurrentProject.GetParamInfo(_resonanceDepth).DefaultValue;
                _isOpen = false;
                RaisePropertyChanged("OpenTxt");
                Enabled = _isOpen;
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                TimerAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Only OpenEnabled is set, and it raises a change notification.
        /// </summary>
        public void SetEnable(bool enable)
        {
            this.OpenEnabled = enable;
        }
    }
}
