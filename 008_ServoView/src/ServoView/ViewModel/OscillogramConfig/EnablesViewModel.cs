using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.ViewModel;

namespace ServoView.ViewModel.OscillogramConfig
{
    /// <summary>
    /// 使能设置: switches the drive's soft enable on or off.
    /// </summary>
    public class EnablesViewModel : BaseViewModel
    {
        public static EnablesViewModel Instance { get; } = new EnablesViewModel();

        private EnablesViewModel()
        {
            ServoEvents.PrjStatesChanged += (s, e) => RaisePropertyChanged(nameof(IsEnabled));
        }

        public bool CanEnable => ProjectManager.Instance.CurrentProject?.IsRunning == true;

        public bool IsEnabled
        {
            get => ProjectManager.Instance.States?.Current?.EnableState ?? false;
            set
            {
                if (!CanEnable)
                    return;
                ProjectManager.Instance.CurrentProject.SoftEnable(value);
                if (ProjectManager.Instance.States?.Current != null)
                    ProjectManager.Instance.States.Current.EnableState = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public ICommand EnableCommand => new RelayCommand(() => IsEnabled = !IsEnabled);
    }
}
