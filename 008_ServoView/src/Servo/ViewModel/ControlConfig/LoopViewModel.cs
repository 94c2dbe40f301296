using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;
using ServoView;

namespace Servo.ViewModel.ControlConfig
{
    /// <summary>
    /// 控制环视图逻辑层: the parameters one loop diagram shows; edits are written as they are
    /// made, WriteCommand writes them all.
    /// </summary>
    public abstract class LoopViewModel : BaseViewModel
    {
        /// <summary>
        /// 参数
        /// </summary>
        public ObservableCollection<RealParaItem> Parameters { get; set; } = new ObservableCollection<RealParaItem>();

        /// <summary>
        /// The parameters of the loop, in the order the page shows them.
        /// </summary>
        protected abstract List<string> Addresses { get; }

        public ICommand WriteCommand => new RelayCommand(WriteAll);

        protected LoopViewModel()
        {
            ServoEvents.ParamsLoaded += (s, e) => Application.Current?.Dispatcher.Invoke(ReadData);
        }

        /// <summary>
        /// 注册参数修改事件并载入参数
        /// </summary>
        public void Init()
        {
            ServoEvents.ParamsModified -= UpdateParams;
            ServoEvents.ParamsModified += UpdateParams;
            ReadData();
        }

        /// <summary>
        /// Loads the loop's parameters, read from the drive when it is online.
        /// </summary>
        public void ReadData()
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project == null)
            {
                return;
            }
            var list = project.GetParamsByName(Addresses, false) ?? new List<RealParaItem>();
            ServoView.ViewModel.Base.DriveValues.ReadIfOnline(project, list);
            Parameters.Clear();
            list.ForEach(x => Parameters.Add(x));
            RaisePropertyChanged(nameof(Parameters));
        }

        private void UpdateParams(object sender, ListEventArgs e)
        {
            if (e?.Values == null || e.Values.Count <= 0)
            {
                return;
            }
            var list = Parameters.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (list.Count > 0)
            {
                ProjectManager.Instance.CurrentProject?.WriteParams(list);
            }
        }

        private void WriteAll()
        {
            if (ProjectManager.Instance.CurrentProject == null || Parameters.Count == 0)
            {
                return;
            }
            ProjectManager.Instance.CurrentProject.WriteParams(Parameters.ToList());
        }

        /// <summary>
        /// 注销参数修改事件
        /// </summary>
        public void DisposeData()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }
    }
}
