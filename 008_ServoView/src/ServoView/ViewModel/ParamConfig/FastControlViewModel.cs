/*
 * Runs a quick-setup page that shows either a torque or a speed parameter set from the running
 * project and writes the edited values back. Init subscribes to the parameter-load and
 * parameter-change events, and Dispose removes those handlers. InitData fetches both sets, and
 * UpdateParams copies the chosen set into Parameters on the UI thread. CheckManual decides which
 * of P0-04 and the paramsStrs group can be edited and which of them Write leaves out. Write sets
 * P0-01 before sending the parameters, then re-reads both sets.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;

using System.Windows.Input;
using System.Linq;
using Servo.Project.Utility;
using System.Windows;
using Servo.BaseTool;
using Servo.Resources.Properties;
using Servo.ViewModel;
using CustomView;

namespace ServoView.ViewModel.ParamConfig
{
    public  class FastControlViewModel:BaseViewModel
    {
        private bool _checkToqure;
        private bool _checkSpeed;

        private bool _enabled;

        private bool _checkManual;
        /// <summary>
        /// P0-04 and the paramsStrs entries take turns. With CheckManual off, P0-04 is editable and
        /// written while the paramsStrs entries are locked and skipped; with it on, the reverse
        /// holds.
        /// </summary>
        private string _p004 = "P0-04";

        private List<string> paramsStrs = new List<string>()
        {
            "P1-00","P1-01","P1-02","P2-35"
        };

        /// <summary>
        /// Serial numbers of the torque and speed sets, passed to GetParamsByName.
        /// </summary>
        private List<string> _toqures = new List<string>() { "P0-03", "P0-04", "P0-07", "P1-00", "P1-01", "P1-02", "P1-26.0", "P1-27", "P1-53", "P1-54","P1-55", "P1-56", "P3-16", "P3-17", "P3-33" };
        private List<string> _speeds = new List<string>() { "P0-03", "P0-04", "P0-07", "P1-00", "P1-01", "P1-02","P1-03", "P1-26.0", "P1-27", "P1-53", "P1-54", "P1-55", "P1-56", "P2-04.2", "P2-04.3", "P2-35", "P3-05", "P3-09","P3-10","P3-11", "P6-00", "P6-01" };
        public bool CheckToqure
        {
            get { return _checkToqure; }
            set
            {
                _checkToqure = value;
                this.RaisePropertyChanged(nameof(CheckToqure));

                // Only setting true refreshes the list. Setting false leaves Parameters as it is,
                // because the other option's setter fills it.
                if (value)
                {
                    UpdateParams(0);
                }
            }
        }

        public bool CheckSpeed
        {
            get { return _checkSpeed; }
            set
            {
                _checkSpeed = value;
                this.RaisePropertyChanged(nameof(CheckSpeed));

                if (value)
                {
                    UpdateParams(1);
                }
            }
        }

        public bool CheckManual
        {
            get { return _checkManual; }
            set
            {
                _checkManual = value;
                this.RaisePropertyChanged(nameof(CheckManual));
                UpdateVisibles();
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                this.RaisePropertyChanged(nameof(Enabled));
            }
        }

        public ObservableCollection<RealParaItem> Parameters { get; set; } = new ObservableCollection<RealParaItem>();

        public ICommand WriteCommand => new RelayCommand(Write);

        private List<RealParaItem> _toqureItems = new List<RealParaItem>();
        private List<RealParaItem> _speedItems = new List<RealParaItem>();

        /// <summary>
        /// Each call adds the handlers again, so every Init should be paired with Dispose. The sets
        /// are fetched only while one of them is still empty; InitDatas forces a fetch.
        /// </summary>
        public void Init()
        {
            ServoEvents.ParamsLoaded += InitData;
            ServoEvents.ParamsChanged += UpdateValues;

            Enabled = ProjectManager.Instance.CurrentProject?.IsRunning == true ? true : false;
            if (_toqureItems.Count == 0 || _speedItems.Count == 0)
            {
                InitData(null, null);
            }
        }

        public void InitDatas()
        {

               InitData(null, null);
            
        }

        void UpdateVisibles()
        {
            // If P0-04 is not among the shown rows, for example before a set is chosen, no row is
            // changed.
            var item = Parameters.FirstOrDefault(x => x.SerialNumber == _p004);

            if(item==null)
                return;

            // For example, CheckManual true locks P0-04 and unlocks P1-00, P1-01 and P1-02, plus
            // P2-35 in the speed set.
            item.FormEnabled = !CheckManual;

            var list = Parameters.Where(x => paramsStrs.Contains(x.SerialNumber));
            if (list != null && list.Count()>0)
            {
                foreach (var p in list)
                {
                    p.FormEnabled = CheckManual;
                }
            }

            this.RaisePropertyChanged(nameof(Parameters));
        }

        private void InitData(object? s,EventArgs? e)
        {
            // With no running project the page is disabled, and the cached sets are left
            // unchanged.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Enabled = false;
                return;
            }
            Enabled = true;
            _toqureItems = ProjectManager.Instance.CurrentProject.GetParamsByName(_toqures,false);
            _speedItems = ProjectManager.Instance.CurrentProject.GetParamsByName(_speeds,false);
            // Only the set that matches the current choice is pushed into Parameters. With neither
            // option checked, Parameters stays as it is.
            if (CheckToqure)
            {
                UpdateParams(0);
            }
            else if (CheckSpeed)
            {
                UpdateParams(1);
            }

        }

        public void Dispose()
        {
            ServoEvents.ParamsLoaded -= InitData;
            ServoEvents.ParamsChanged -= UpdateValues;
        }

        void Write()
        {
            var prj = ProjectManager.Instance.CurrentProject;
            if (prj?.IsRunning != true)
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            // The mode write goes first. P0-01 gets 1 for torque, or 3 for speed together with
            // P5-29.0～1 set to 16. With neither option checked, no mode is written.
            if (CheckToqure)
            {
                prj.WriteSingle(new ServoParaVal("P0-01",1),true);
            }
            else if (CheckSpeed)
            {
                prj.WriteSingle(new ServoParaVal("P0-01", 3), true);
                prj.WriteSingle(new ServoParaVal("P5-29.0～1", 16), false);
            }
            // Works on a copy of the shown rows with the rows that CheckManual locks removed, so
            // locked values are not sent.
            var items = Parameters.ToList<RealParaItem>();
            if (!CheckManual)
            {
                items.RemoveAll(x => paramsStrs.Contains(x.SerialNumber));
            }
            else
            {
                items.RemoveAll(x => _p004 == x.SerialNumber);
                
            }
            prj.WriteParams(items);

            CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
            
          
            // Both sets are re-read from the drive, not only the shown one. The shown set is then
            // rebuilt so the grid shows the stored values.
            prj.ReadParams(ref _toqureItems, false);
            prj.ReadParams(ref _speedItems, false);
            if (CheckToqure)
            {
                UpdateParams(0);
            }
            else if (CheckSpeed)
            {
                UpdateParams(1);
            }
            
        }

        void UpdateParams(int mode)
        {
            // Invoke runs the rebuild on the UI thread and waits for it, so handlers on any thread
            // can call this method. Mode 0 is torque and mode 1 is speed; an empty set or any
            // other mode leaves Parameters empty.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Parameters.Clear();
                if (mode == 0 && _toqureItems.Count > 0)
                {
                    _toqureItems.ForEach(x =>
                    {
                        Parameters.Add(x);
                    });
                    
                }
                else if (mode == 1 && _speedItems.Count > 0)
                {
                    _speedItems.ForEach(x =>
                    {
                        Parameters.Add(x);
                    });
                }
                // FormEnabled is applied again because the rebuilt rows may come from the other
                // set.
                UpdateVisibles();
                this.RaisePropertyChanged(nameof(Parameters));
            });
        }

        /// <summary>
        /// e.Values holds the changed serial numbers. A set is fetched again only when it contains
        /// one of them, and Parameters is rebuilt only when that set is the one shown. An empty
        /// cached set is never refreshed here.
        /// </summary>
        void UpdateValues(object? s, Servo.BaseTool.Events.ListEventArgs e)
        {
            if(e.Values.Count <= 0)
                return;
            if (_toqureItems.Count > 0 && _toqureItems.Any(x => e.Values.Contains(x.SerialNumber)))
            {
                var prj = ProjectManager.Instance.CurrentProject;
                _toqureItems = prj.GetParamsByName(_toqures,false);
                if (CheckToqure)
                {
                    UpdateParams(0);
                }
            }
            if (_speedItems.Count > 0 && _speedItems.Any(x => e.Values.Contains(x.SerialNumber)))
            {
                var prj = ProjectManager.Instance.CurrentProject;
                _speedItems = prj.GetParamsByName(_speeds,false);
                if (CheckSpeed)
                {
                    UpdateParams(1);
                }
            }
        }
    }
}
