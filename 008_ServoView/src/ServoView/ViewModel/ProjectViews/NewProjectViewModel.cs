/*
 * Builds the new-project dialog's three linked choices (servo series, type and firmware version)
 * and, on confirm, creates an offline project from them. The constructor fills the series list
 * from ServoProject.Serials and groups the paths from GetALLParaXmls into versions per model.
 * Selecting the first series then starts a chain: SelectedServo refills MotionList and picks its
 * first entry, SelectedMotion refills VersionList from that grouping, and SelectedVersion drives
 * CanOK. OK creates the project, writes the chosen values into its DeviceInfo, starts it offline,
 * closes the passed window and raises DeviceChanged.
 */
using Conn.Config;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace ServoView.ViewModel.ProjectViews
{
    public class NewProjectViewModel : BaseViewModel
    {
        public NewProjectViewModel()
        {
            // Walks Serials from last to first, so ServoList and the default selection below start
            // with the last serial.
            for (int i = ServoProject.Serials.Count - 1; i >= 0; i--)
            {
                ServoList.Add(ServoProject.Serials[i].SerialName);
            }
            // Each path is expected as model/version/AllPara.xml. Paths with a different number of
            // segments or another file name are skipped.
            var alls = ServoProject.GetALLParaXmls();
            var allservo = InIHelper.ReadString("General", "ShowALLServoSerials", "", ServoProject.SoftSetupIniPath);
            for (int i = 0; i < alls.Count; i++)
            {
                var arr = alls[i].Split('/');
                if (arr.Length == 3 && arr[2] == "AllPara.xml")
                {
                    var len = arr[1].Length.ToString();
                    // The pattern asks for as many digits as the version text has characters, so
                    // it matches only all-digit versions. For example, "30502" (length 5) matches
                    // (\d){5}, while "V1.2" (length 4) has no four digits in a row and fails.
                    Match model = Regex.Match(arr[1], $"(\\d){{{len}}}");
                    // When ShowALLServoSerials in the setup INI is "1", versions that are not all
                    // digits are kept as well.
                    if (allservo == "1" || model.Success)
                    {
                        // Versions are grouped under their model segment in file order, and a
                        // repeated path adds its version again.
                        if (_modelVerDict.TryGetValue(arr[0], out var vers))
                        {
                            vers.Add(arr[1]);
                        }
                        else
                        {
                            _modelVerDict.Add(arr[0], new List<string>() { arr[1] });
                        }
                    }
                }
            }
            // Assigning the first series runs UpdateMotions, which fills the types and versions
            // too. The dialog therefore opens with all three choices set whenever data exists.
            if (ServoList.Count > 0)
            {
                SelectedServo = ServoList.First();
            }
        }
        private string _selectedServo;

        /// <summary>
        /// Changing the series refills the type list, which in turn refills the version list, so
        /// the three selections stay consistent with each other.
        /// </summary>
        public string SelectedServo
        {
            get { return _selectedServo; }
            set
            {
                _selectedServo = value;
                RaisePropertyChanged("SelectedServo");
                UpdateMotions();
            }
        }
        private string _selectedMotion;
        public string SelectedMotion
        {
            get { return _selectedMotion; }
            set
            {
                _selectedMotion = value;
                RaisePropertyChanged("SelectedMotion");
                UpdateVersions();
            }
        }

        private string _selectedVersion;

        public string SelectedVersion
        {
            get { return _selectedVersion; }
            set
            {
                _selectedVersion = value;
                RaisePropertyChanged("SelectedVersion");
                RaisePropertyChanged("CanOK");
            }
        }
        /// <summary>
        /// OK is allowed only while a non-empty version is selected; the SelectedVersion setter
        /// raises the change notice for this property.
        /// </summary>
        public bool CanOK
        {
            get { return !string.IsNullOrEmpty(SelectedVersion); }
        }

        /// <summary>
        /// A new RelayCommand is built on each read. Its parameter is passed to OK as the dialog
        /// window.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<object>((object o) => { OK(o); });
            }
        }
        /// <summary>
        /// Keys are the first path segment. UpdateVersions looks them up by the selected type name,
        /// so a type shows versions only when its name equals a model segment.
        /// </summary>
        private readonly Dictionary<string, List<string>> _modelVerDict = new Dictionary<string, List<string>>();

        public ObservableCollection<string> ServoList { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> MotionList { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> VersionList { get; set; } = new ObservableCollection<string>();


        /// <summary>
        /// Finds the serial whose name equals SelectedServo and lists its type names. Selecting the
        /// first one cascades into UpdateVersions. With no matching serial or no types, MotionList
        /// stays empty and SelectedMotion keeps its earlier value.
        /// </summary>
        private void UpdateMotions()
        {
            MotionList.Clear();
            var ser = ServoProject.Serials.FirstOrDefault(x => x.SerialName.Equals(SelectedServo));
            if (ser != null)
            {
                if (ser.Types?.Count > 0)
                {
                    ser.Types.ForEach(x => { MotionList.Add(x.Name); });
                }
            }
            if (MotionList.Count > 0)
            {
                SelectedMotion = MotionList.First();
            }
        }
        private void UpdateVersions()
        {
            VersionList.Clear();
            // A blank type, or one with no grouped versions, leaves VersionList empty.
            if (!string.IsNullOrWhiteSpace(SelectedMotion) && _modelVerDict.ContainsKey(SelectedMotion))
            {
                _modelVerDict[SelectedMotion].ForEach(x => { VersionList.Add(x); });
            }
            if (VersionList.Count > 0)
            {
                SelectedVersion = VersionList.First();
            }
            else
            {
                // Clearing the selection makes CanOK false.
                SelectedVersion = null;
            }
        }
        private void OK(object win)
        {
            // NewProject may leave CurrentProject null; in that case nothing else is done and the
            // dialog stays open.
            ProjectManager.Instance.NewProject();
            if (ProjectManager.Instance.CurrentProject == null)
            {
                return;
            }
            // These three series get PA_Value set to 1 on the new device info.
            if (SelectedServo == ServoModel.ES2_NB.ToString()
                || SelectedServo == ServoModel.EC5_A.ToString()
                || SelectedServo == ServoModel.EC3_A.ToString())
            {
                ProjectManager.Instance.CurrentProject.DeviceInfo.PA_Value = 1;
            }
            // The axis event carries 7 for ET5_B and ETP, 1 for ET3_B and ET3P_B, and 0 for every
            // other series.
            if (SelectedServo == ServoModel.ET5_B.ToString() || SelectedServo == ServoModel.ETP.ToString())
            {
                ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(7));
            }
            else if (SelectedServo == ServoModel.ET3_B.ToString() || SelectedServo == ServoModel.ET3P_B.ToString())
            {
                ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(1));
            }
            else
            {
                ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(0));
            }
            // 未连接设备
            ProjectManager.Instance.CurrentProject.DeviceInfo.Servotype = SelectedMotion;
            // SelectedServo must be the name of a ServoModel member here; otherwise Enum.Parse
            // throws before the project is started.
            ProjectManager.Instance.CurrentProject.DeviceInfo.Servoseries = (int)Enum.Parse(typeof(ServoModel), SelectedServo);
            var ser = ServoProject.Serials.FirstOrDefault(x => x.SerialName.Equals(SelectedServo));
            // ServoModelVal is set only when a serial with that name is found. Otherwise it keeps
            // whatever NewProject gave it.
            if (ser != null)
            {
                ProjectManager.Instance.CurrentProject.DeviceInfo.ServoModelVal = ser.SerialVal;
            }
            ProjectManager.Instance.CurrentProject.DeviceInfo.Firmversion = SelectedVersion;
            // The project starts offline only after all DeviceInfo fields are written.
            ProjectManager.Instance.CurrentProject.StartOffLine();
            // Setting DialogResult reports success to the caller of ShowDialog. A null or
            // non-Window parameter skips the close.
            if (win != null && win is Window w)
            {
                w.DialogResult = true;
                w.Close();
            }
            // DeviceChanged is raised last, with a null sender and null arguments, after the
            // window is closed.
            ServoEvents.DeviceChanged?.Invoke(null, null);
        }
    }
}
