using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView.ViewModel.OscillogramConfig;

namespace ServoView.ViewModel.ControlConfig
{
    /// <summary>
    /// 指令生成器: drives the drive's signal generator (the registers the curve analysis page
    /// uses) with a speed (rpm) or current (%) command: step, sine, or a sweep made of sine
    /// segments from a start to an end frequency.
    /// </summary>
    public class SignGeneratorViewModel : BaseViewModel
    {
        private readonly short _unit;
        private bool _isStarted;

        public SignGroup Step { get; }

        public SignGroup Sine { get; }

        public SignGroup Sweep { get; }

        public SignGeneratorViewModel(bool isSpeed)
        {
            // 3 速度指令[rpm], 5 电流指令[%]
            _unit = isSpeed ? (short)3 : (short)5;
            var unit = isSpeed ? "rpm" : "%";
            Step = new SignGroup(this, 1, new[]
            {
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("阶跃信号的起始幅值"), Unit = unit },
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("阶跃信号的终止幅值"), Unit = unit },
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("阶跃时间"), Unit = "ms" },
            });
            Sine = new SignGroup(this, 4, new[]
            {
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("正弦波信号的相位偏置"), Unit = "0.1°" },
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("正弦波信号的波峰幅值"), Unit = unit },
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("正弦波信号的频率"), Unit = "Hz" },
            });
            Sweep = new SignGroup(this, 4, new[]
            {
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("正弦波信号的波峰幅值"), Unit = unit },
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("起始频率"), Unit = "Hz" },
                new DisplayItem { Name = LanguageManager.Instance.GetResoucesString("终止频率"), Unit = "Hz" },
            });
        }

        /// <summary>
        /// Segment values the generator takes, three per segment: phase, amplitude, frequency for
        /// sines; the sweep becomes eight sine segments with evenly stepped frequencies.
        /// </summary>
        private List<short> Values(SignGroup group)
        {
            var vals = group.Items.Select(x => (short)x.Value).ToList();
            if (group != Sweep)
                return vals;
            var res = new List<short>();
            const int count = 8;
            for (int i = 0; i < count; i++)
            {
                var freq = group.Items[1].Value + (group.Items[2].Value - group.Items[1].Value) * i / (count - 1);
                res.AddRange(new short[] { 0, (short)group.Items[0].Value, (short)freq });
            }
            return res;
        }

        internal void Start(SignGroup group)
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true)
                return;
            if (_isStarted)
                Stop();
            var vals = Values(group);
            try
            {
                project.WriteSingle(2816, group.Mode);
                project.WriteSingle(2817, (short)group.Time);
                project.WriteSingle(2818, (short)group.Circle);
                project.WriteSingle(2819, (short)0);
                project.WriteSingle(2821, (short)(vals.Count / 3));
                project.WriteSingle(2822, _unit);
                for (int i = 0; i < vals.Count; i++)
                {
                    project.WriteSingle((ushort)(2824 + i), vals[i]);
                }
                project.WriteSingle(11779, 0);
                project.WriteSingle(_unit == 3 ? (ushort)11783 : (ushort)11782, (short)1);
                project.WriteSingle(8453, (short)1);
                System.Threading.Thread.Sleep(50);
                project.WriteSingle(11779, 1);
                _isStarted = true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal void Stop()
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (!_isStarted || project?.IsRunning != true)
                return;
            try
            {
                project.WriteSingle(8453, (short)0);
                System.Threading.Thread.Sleep(50);
                project.WriteSingle(11779, 0);
                project.WriteSingle(_unit == 3 ? (ushort)11783 : (ushort)11782, (short)0);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            _isStarted = false;
        }

        /// <summary>
        /// Stops the generator when the window closes.
        /// </summary>
        public void CloseAll()
        {
            Stop();
        }
    }

    /// <summary>
    /// One kind of signal: its values, segment time, repeat count, start and stop.
    /// </summary>
    public class SignGroup : BaseViewModel
    {
        private readonly SignGeneratorViewModel _owner;

        public SignGroup(SignGeneratorViewModel owner, short mode, IEnumerable<DisplayItem> items)
        {
            _owner = owner;
            Mode = mode;
            Items = new ObservableCollection<DisplayItem>(items);
        }

        public short Mode { get; }

        public ObservableCollection<DisplayItem> Items { get; }

        /// <summary>
        /// 段时间[ms]
        /// </summary>
        public int Time { get; set; } = 1000;

        /// <summary>
        /// 循环次数
        /// </summary>
        public int Circle { get; set; } = 1;

        public ICommand WriteCommand => new RelayCommand(() => _owner.Start(this));

        public ICommand StopCommand => new RelayCommand(_owner.Stop);
    }
}
