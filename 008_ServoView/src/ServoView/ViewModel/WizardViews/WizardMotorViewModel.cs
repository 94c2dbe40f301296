/*
 * Backs the wizard page that chooses the motor type stored in parameter PA-00.0. MotorIndex is the
 * selected entry in MotorTypes and also switches between the rotate panel (index 0) and the line
 * panel (any higher index). InitData reads PA-00.0 once and subscribes to DeviceChanged so it is
 * read again whenever the device changes; DisposeData removes that subscription. WriteType sends
 * the current index back to PA-00.0.
 */
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace ServoView.ViewModel.WizardViews
{
    public class WizardMotorViewModel : BaseViewModel
    {
        private int _motorIndex;
        public int MotorIndex
        {
            get { return _motorIndex; }
            set
            {
                _motorIndex = value; RaisePropertyChanged("MotorIndex");
                // Index 0 shows only the rotate panel, and 1 or 2 shows only the line panel.
                RotateShow = value == 0 ? Visibility.Visible : Visibility.Collapsed;
                LineShow = value > 0 ? Visibility.Visible : Visibility.Collapsed;
                RaisePropertyChanged("RotateShow");
                RaisePropertyChanged("LineShow");
            }
        }

        ObservableCollection<string> _motorTypes = new ObservableCollection<string>();

        public ObservableCollection<string> MotorTypes
        {
            get { return _motorTypes; }
            set { _motorTypes = value; }
        }
        private Visibility _rotateVisibility;
        /// <summary>
        /// Starts collapsed so that only the rotate panel can show before MotorIndex is first
        /// applied.
        /// </summary>
        private Visibility _lineVisibility= Visibility.Collapsed;
        public Visibility RotateShow
        {
            get { return _rotateVisibility; }
            set { _rotateVisibility = value; RaisePropertyChanged("RotateShow"); }
        }
        public Visibility LineShow
        {
            get { return _lineVisibility; }
            set { _lineVisibility = value; RaisePropertyChanged("LineShow"); }
        }
        private bool _supportLine;
        public bool SupportLine
        {
            get { return _supportLine; }
            set { _supportLine = value; RaisePropertyChanged("SupportLine"); }
        }
        public WizardMotorViewModel()
        {
            MotorTypes = new ObservableCollection<string>();
            MotorTypes.Add(LanguageManager.Instance.GetResoucesString("XINJE电机"));
            MotorTypes.Add(LanguageManager.Instance.GetResoucesString("直线电机"));
            MotorTypes.Add(LanguageManager.Instance.GetResoucesString("旋转电机"));
            RaisePropertyChanged("MotorTypes");
            // Setting 0 through the property also sets both panel visibilities.
            MotorIndex = 0;
        }
        public void InitData()
        {
            InternalInit(null, null);
            ServoEvents.DeviceChanged += InternalInit;
        }
        public ICommand WriteTypeCommand
        {
            get
            {
                return new RelayCommand(new Action(WriteType));
            }
        }
        public void WriteType()
        {
            // Offline, a message is shown and nothing is written.
            if(!(ProjectManager.Instance.CurrentProject?.IsRunning??false))
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("未连接，请连接后再进行操作"));
                return;
            }
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("PA-00.0", MotorIndex), true);
        }
        /// <summary>
        /// Sender and arguments are unused, which lets InitData call it directly with nulls and
        /// lets DeviceChanged raised with nulls reach it.
        /// </summary>
        private void InternalInit(object s,EventArgs e)
        {
            // Offline, SupportLine goes false and MotorIndex keeps its value.
            if (!(ProjectManager.Instance.CurrentProject?.IsRunning ?? false))
            {
                SupportLine = false;
                return;
            }
            var pa0 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PA-00.0"));
            // Any positive value marks line support, but only 1 and 2 map to their own index. For
            // example, 5 gives SupportLine true and MotorIndex 0, while 0 gives false and 0.
            SupportLine = pa0.Value > 0;
            MotorIndex= pa0.Value == 1 ? 1 : pa0.Value == 2 ? 2 : 0;
        }
        public void DisposeData()
        {
            ServoEvents.DeviceChanged -= InternalInit;
        }
    }
}
