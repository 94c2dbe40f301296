using CustomView;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;
using Servo.ViewModel;

namespace ServoView.ViewModel.MotionConfig
{
    /// <summary>
    /// 回零: the origin (homing) parameters the library names (原点/回零), the homing method
    /// chosen from the first of them that has choices, with its animation
    /// (Picture/ReturnZero{method}.mp4 when present), and start/stop of the homing run through
    /// the library's homing start parameter.
    /// </summary>
    public class ReturnZeroViewModel : BaseViewModel
    {
        private static readonly string[] Keys = { "原点", "回零" };

        private RealParaItem _modeItem;
        private RealParaItem _startItem;
        private ItemStruct _selectedMode;

        public ObservableCollection<RealParaItem> Parameters { get; set; } = new ObservableCollection<RealParaItem>();

        public ObservableCollection<ItemStruct> Modes { get; set; } = new ObservableCollection<ItemStruct>();

        public ItemStruct SelectedMode
        {
            get => _selectedMode;
            set
            {
                _selectedMode = value;
                RaisePropertyChanged(nameof(SelectedMode));
                RaisePropertyChanged(nameof(Video));
                if (value == null || _modeItem == null || ProjectManager.Instance.CurrentProject?.IsRunning != true)
                    return;
                ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal(_modeItem.SerialNumber, Convert.ToInt32(value.Value)), true);
            }
        }

        /// <summary>
        /// Animation of the chosen method, null when none ships.
        /// </summary>
        public Uri Video
        {
            get
            {
                var file = Path.Combine(ConstValue.PathPicture, $"ReturnZero{_selectedMode?.Value}.mp4");
                return File.Exists(file) ? new Uri(file) : null;
            }
        }

        public ICommand StartCommand => new RelayCommand(() => Run(true));

        public ICommand EndCommand => new RelayCommand(() => Run(false));

        public ReturnZeroViewModel()
        {
            ServoEvents.ParamsLoaded += (s, e) => Application.Current?.Dispatcher.Invoke(Load);
        }

        public void InitParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
            ServoEvents.ParamsModified += UpdateParams;
            Load();
        }

        public void DisposeParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
            Run(false);
        }

        private void Load()
        {
            var project = ProjectManager.Instance.CurrentProject;
            Parameters.Clear();
            Modes.Clear();
            if (project == null)
                return;
            var list = Keys.SelectMany(k => project.SearchParams(k) ?? new List<RealParaItem>())
                .GroupBy(x => x.SerialNumber).Select(x => x.First()).ToList();
            ServoView.ViewModel.Base.DriveValues.ReadIfOnline(project, list);
            _startItem = list.FirstOrDefault(x => x.Name?.Contains("启动") == true);
            _modeItem = list.FirstOrDefault(x => x != _startItem && x.Items?.Count > 0);
            list.Where(x => x != _startItem).ToList().ForEach(x => Parameters.Add(x));
            _modeItem?.Items.ForEach(x => Modes.Add(x));
            _selectedMode = _modeItem == null ? null : Modes.FirstOrDefault(x => Convert.ToDouble(x.Value) == _modeItem.GetNumicValue());
            RaisePropertyChanged(nameof(Parameters));
            RaisePropertyChanged(nameof(Modes));
            RaisePropertyChanged(nameof(SelectedMode));
            RaisePropertyChanged(nameof(Video));
        }

        private void UpdateParams(object sender, ListEventArgs e)
        {
            if (e?.Values == null || e.Values.Count <= 0) return;
            var paras = Parameters.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (paras.Count > 0)
                ProjectManager.Instance.CurrentProject?.WriteParams(paras);
        }

        /// <summary>
        /// 开始回零 / 结束回零
        /// </summary>
        private void Run(bool start)
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true)
            {
                if (start)
                    Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            if (_startItem == null)
            {
                if (start)
                    Message.Show(LanguageManager.Instance.GetResoucesString("当前驱动器不支持此功能"));
                return;
            }
            try
            {
                project.SoftEnable(start);
                project.WriteSingle(new ServoParaVal(_startItem.SerialNumber, start ? 1 : 0), true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Message.Show(ex.Message);
            }
        }
    }
}
