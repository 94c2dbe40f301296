using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;
using Servo.ViewModel;

namespace ServoView.ViewModel.ControlConfig
{
    /// <summary>
    /// 电流控制器: the current loop gains and integral time constants (both sets), found by
    /// their names in the parameter library.
    /// </summary>
    public class CurrentControllerFormViewModel : BaseViewModel
    {
        public static CurrentControllerFormViewModel Instance { get; } = new CurrentControllerFormViewModel();

        private static readonly string[] Names = { "电流环增益", "电流环积分时间常数" };

        public ObservableCollection<RealParaItem> Parameters { get; set; } = new ObservableCollection<RealParaItem>();

        public ICommand WriteCommand => new RelayCommand(() =>
        {
            if (Parameters.Count > 0)
                ProjectManager.Instance.CurrentProject?.WriteParams(Parameters.ToList());
        });

        public void Init()
        {
            ServoEvents.ParamsModified -= UpdateParams;
            ServoEvents.ParamsModified += UpdateParams;
            Parameters.Clear();
            var project = ProjectManager.Instance.CurrentProject;
            if (project == null)
                return;
            var list = Names.SelectMany(x => project.SearchParams(x) ?? new List<RealParaItem>())
                .GroupBy(x => x.SerialNumber).Select(x => x.First()).ToList();
            ServoView.ViewModel.Base.DriveValues.ReadIfOnline(project, list);
            list.ForEach(x => Parameters.Add(x));
            RaisePropertyChanged(nameof(Parameters));
        }

        private void UpdateParams(object sender, ListEventArgs e)
        {
            if (e?.Values == null || e.Values.Count <= 0)
                return;
            var list = Parameters.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (list.Count > 0)
                ProjectManager.Instance.CurrentProject?.WriteParams(list);
        }

        public void Dispose()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }
    }
}
