/*
 * Drives the wizard page that picks a control mode and edits pulse parameters on the connected
 * servo. InitType must be called before InitData: it stores the mode type (1, 2 or 3) that decides
 * which radio options InitData shows. It also decides whether P0-09.2 appears as the
 * Check5/Check24 pair instead of a pulse row. When the project is running, InitData reads the
 * pulse parameters and P0-01 and checks the matching mode; checking a RadioShowModel writes P0-01
 * straight to the device. InitParams and DisposeParams attach and detach the ParamsModified
 * handler that writes edited pulse rows back.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ServoView.ViewModel.WizardViews
{
    public class WizardControlTypeViewModel : BaseViewModel
    {

        private Visibility _pulseVisible;
        public Visibility PulseVisible
        {
            get { return _pulseVisible; }
            set
            {
                _pulseVisible = value;
                RaisePropertyChanged("PulseVisible");
            }
        }



        private int _typeIndex;

        public int TypeIndex
        {
            get { return _typeIndex; }
            set
            {
                _typeIndex = value;
                RaisePropertyChanged("TypeIndex");
            }
        }

        /// <summary>
        /// InitData refills this from _etypes or _types, so the same RadioShowModel objects, along
        /// with their Checked state, are reused across calls.
        /// </summary>
        ObservableCollection<RadioShowModel> _controlModes = new ObservableCollection<RadioShowModel>();

        public ObservableCollection<RadioShowModel> ControlModes
        {
            get { return _controlModes; }
            set { _controlModes = value; }
        }
        ObservableCollection<RealParaItem> _pulses = new ObservableCollection<RealParaItem>();

        public ObservableCollection<RealParaItem> Pulses
        {
            get { return _pulses; }
            set { _pulses = value; }
        }
        /// <summary>
        /// _etypes holds the options for mode type 1. _types holds seven options, indexed 0 to 6
        /// with Values 1 to 7, and subsets of it serve mode types 2 and 3. Each Value is what P0-01
        /// receives when that option is checked.
        /// </summary>
        private List<RadioShowModel> _etypes = new List<RadioShowModel>();
        private List<RadioShowModel> _types = new List<RadioShowModel>();
        public WizardControlTypeViewModel()
        {
            // Names are looked up through LanguageManager, using the Chinese text as the key.
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("轮廓位置控制模式（PP）"), Value = 1 });
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("轮廓速度控制模式（PV）"), Value = 3 });
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("轮廓转矩控制模式（TQ）"), Value = 4 });
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("原点回归模式（HM）"), Value = 6 });
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("周期同步位置控制模式（CSP）"), Value = 8 });
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("周期同步速度控制模式（CSV）"), Value = 9 });
            _etypes.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("周期同步扭矩控制模式（CST）"), Value = 10 });


            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("内部转矩模式"), Value = 1 });
            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("外部模拟量转矩模式"), Value = 2 });
            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("内部速度模式"), Value = 3 });
            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("外部模拟量速度模式"), Value = 4 });
            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("内部位置模式"), Value = 5 });
            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("外部脉冲位置模式"), Value = 6 });
            _types.Add(new RadioShowModel() { Name = LanguageManager.Instance.GetResoucesString("外部脉冲速度模式"), Value = 7 });

        }
        private int _modeType;
        private bool _showSelect;
        /// <summary>
        /// _showSelect is true only for mode type 2. ShowSelect is raised here because it is
        /// computed from that field.
        /// </summary>
        public void InitType(int type)
        {
            _modeType = type;
            _showSelect = _modeType == 2;
            RaisePropertyChanged("ShowSelect");
        }
        public void InitData()
        {
            ControlModes.Clear();
            // Any type other than 1, 2 or 3 leaves ControlModes empty.
            if (_modeType == 1)
            {
                _etypes.ForEach(x => { ControlModes.Add(x); });

            }
            else if (_modeType == 2)
            {
                // Type 2 shows the _types entries with Values 1, 3, 5, 6 and 7.
                ControlModes.Add(_types[0]);
                ControlModes.Add(_types[2]);
                ControlModes.Add(_types[4]);
                ControlModes.Add(_types[5]);
                ControlModes.Add(_types[6]);
            }
            else if (_modeType == 3)
            {
                // Type 3 shows the first five entries, with Values 1 to 5.
                ControlModes.Add(_types[0]);
                ControlModes.Add(_types[1]);
                ControlModes.Add(_types[2]);
                ControlModes.Add(_types[3]);
                ControlModes.Add(_types[4]);
            }
            // Pulse rows are hidden only for type 3.
            PulseVisible = _modeType == 3 ? Visibility.Collapsed : Visibility.Visible;

            // Offline, Pulses and the check states stay as they were, and only ControlModes is
            // refreshed.
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                Pulses.Clear();
                List<string> fields;
                // When the selection pair is shown, P0-09.2 is left out of the rows because Check5
                // and Check24 edit it.
                if (!_showSelect)
                {
                    fields = new List<string>() { "P0-09.0", "P0-09.2", "P0-10.0" };
                }
                else
                {
                    fields = new List<string>() { "P0-09.0", "P0-10.0" };
                }

                ProjectManager.Instance.CurrentProject.GetParamsByName(fields, false)
                    .ForEach(x => { Pulses.Add(x); });
                RaisePropertyChanged("Pulses");
                if (_showSelect)
                {
                    var v= ProjectManager.Instance.CurrentProject.GetParamVal("P0-09.2");
                    // The backing fields are set directly, so restoring the read value does not
                    // trigger the setters' write to the device. Any other value, or a null result,
                    // changes neither box.
                    if(v!=null && v.Value == 0)
                    {
                        _check5 = true;
                        RaisePropertyChanged("Check5");
                    }
                    else if (v != null && v.Value == 3)
                    {
                        _check24 = true;
                        RaisePropertyChanged("Check24");
                    }
                }
                var p01 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P0-01"));
                // Checking the option whose Value equals P0-01 runs RadioShowModel.Checked, which
                // writes that same value back to P0-01. A value of 0 or less, or a null read,
                // falls to a default: _types[5] (Value 6) for type 2 and _types[1] (Value 2) for
                // type 3, each written by its setter. Type 1 gets no default.
                if (p01 != null && p01.Value > 0)
                {
                    for (int i = 0; i < ControlModes.Count; i++) 
                    {
                        if (ControlModes[i].Value == p01.Value)
                        {
                            ControlModes[i].Checked = true;
                        }
                    }
                }
                else
                {
                    if (_modeType == 2)
                    {
                        _types[5].Checked = true;
                    }
                    else if (_modeType == 3)
                    {
                        _types[1].Checked = true;
                    }
                }
            }
            // Raised even offline so the view rebinds the refilled collection.
            RaisePropertyChanged("ControlModes");
        }

        public void InitParams()
        {
            // Each InitParams should be paired with DisposeParams. A second subscription would
            // make UpdateParams run twice per event.
            ServoEvents.ParamsModified += UpdateParams;
        }
        public void DisposeParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }
        private void UpdateParams(object s,ListEventArgs e)
        {
            // Returns early when the changed list is empty or there are no pulse rows to match.
            if (e?.Values?.Count <= 0 || Pulses.Count <= 0)
            {
                return;
            }
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                // Only rows whose SerialNumber appears in the event's values are written, and only
                // while the project is running.
                var ps = Pulses.Where(x => e.Values.Contains(x.SerialNumber));
                if (ps.Count() > 0) { ProjectManager.Instance.CurrentProject.WriteParams(ps); }
            }
        }
        private bool _check5;
        public bool Check5
        {
            get { return _check5; }
            set
            {
                _check5 = value;
                RaisePropertyChanged("Check5");
                // Only the true side writes: Check5 writes P0-09.2 = 0 and Check24 writes 3, and
                // only for mode type 2 with a running project. Setting a box to false changes
                // local state only.
                if (_showSelect && value && (ProjectManager.Instance.CurrentProject?.IsRunning ?? false))
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-09.2", 0), false);
                }
            }
        }
        private bool _check24;
        public bool Check24
        {
            get { return _check24; }
            set
            {
                _check24 = value;
                RaisePropertyChanged("Check24");
                if (_showSelect && value && (ProjectManager.Instance.CurrentProject?.IsRunning ?? false))
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-09.2", 3), false);
                }
            }
        }


        public Visibility ShowSelect
        {
            get { return _showSelect ? Visibility.Visible : Visibility.Collapsed; }
        }

    }
    /// <summary>
    /// One radio option: a display name and the P0-01 value it stands for.
    /// </summary>
    public class RadioShowModel : BaseViewModel
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }


        private int _value;

        public int Value
        {
            get { return _value; }
            set { _value = value; RaisePropertyChanged("Value"); }
        }


        private bool _check;

        public bool Checked
        {
            get { return _check; }
            set
            {
                _check = value;
                RaisePropertyChanged("Checked");
                // Checking writes Value to P0-01 at once when the project is running, while
                // unchecking writes nothing. InitData sets this property too, so loading the page
                // can also write.
                if (value)
                {
                    if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
                    {
                        ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-01", this.Value), true);
                    }
                }
            }
        }

    }
}
