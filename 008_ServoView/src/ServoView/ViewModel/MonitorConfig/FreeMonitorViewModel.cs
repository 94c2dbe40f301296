/*
 * Lets the user browse parameters from an overview tree, tick some of them, and watch their live
 * values refresh on a timer. InitMenu builds the tree from the project's Overview groups. InitList
 * flattens a chosen node into parameter codes and fills Parameters with rows. Ticking a row raises
 * the static FreeMonitorModel.CheckChanged event, and the handler adds or removes that code in
 * both _monitors and MonitorParams. On each tick, the timer reads _monitors from the running
 * project and writes formatted values into the matching MonitorParams rows. InitData subscribes to
 * parameter reloads and starts polling, and DisposeData undoes both.
 */
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using ServoView.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ServoView.ViewModel.MonitorConfig
{
    public class FreeMonitorViewModel : ParamConfigViewModel
    {
        /// <summary>
        /// Codes currently polled; CheckChanged keeps this list in step with MonitorParams, and
        /// each tick passes the whole list to ReadParams.
        /// </summary>
        private List<ServoParaVal> _monitors = new();
        /// <summary>
        /// Node shown last, so ParamsLoaded can rebuild the same list after a reload; it stays null
        /// until a node is chosen, and then no codes are collected.
        /// </summary>
        private TreeNode _lastNode;
        private DispatcherTimer _timer;
        /// <summary>
        /// Rows for the chosen tree node, each with a checkbox; MonitorParams holds the ticked rows
        /// together with their live values.
        /// </summary>
        public ObservableCollection<FreeMonitorModel> Parameters { get; set; } = new();

        public ObservableCollection<FreeMonitorModel> MonitorParams { get; set; } = new();

        private bool _isMonitor;
        /// <summary>
        /// Setting true starts the timer and false stops it; InitData sets it to true.
        /// </summary>
        public bool IsMonitor
        {
            get { return _isMonitor; }
            set
            {
                _isMonitor = value;
                RaisePropertyChanged("IsMonitor");
                if (_timer != null)
                {
                    if (_isMonitor) _timer.Start();
                    else _timer.Stop();
                }
            }
        }

        private FreeMonitorModel _seledItem;
        public FreeMonitorModel SeledItem
        {
            get { return _seledItem; }
            set { _seledItem = value; RaisePropertyChanged("SeledItem"); }
        }

        /// <summary>
        /// Each read of a command property builds a new RelayCommand; all six commands act on
        /// SeledItem within MonitorParams.
        /// </summary>
        public ICommand DeleteCommand => new RelayCommand(Delete);
        public ICommand DeleteAllCommand => new RelayCommand(DeleteAll);
        public ICommand MoveUpCommand => new RelayCommand(MoveUp);
        public ICommand MoveDownCommand => new RelayCommand(MoveDown);
        public ICommand MoveTopCommand => new RelayCommand(MoveTop);
        public ICommand MoveBottomCommand => new RelayCommand(MoveBottom);

        public FreeMonitorViewModel() 
        {
            _timer = new DispatcherTimer();
            // A DispatcherTimer ticks on the dispatcher thread, so Timer_Tick can update the bound
            // rows directly, about twice a second.
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += Timer_Tick;
        }

        protected override void InitMenu()
        {
            // With no project or no groups, the existing tree is left as it is.
            if (ProjectManager.Instance.CurrentProject?.Params.AllGroupParas == null) return;

            RootNodes.Clear();

            foreach (var para in ProjectManager.Instance.CurrentProject.Params.AllGroupParas)
            {
                // Only groups of type Overview become root nodes, and groups for which SetNode
                // returns null are skipped.
                if (para.GroupType != "Overview") continue;
                var node = SetNode(para);
                if (node != null) RootNodes.Add(node);
            }

            RaisePropertyChanged("RootNodes");
        }

        public void InitData()
        {
            ServoEvents.ParamsLoaded += ParamsLoaded;
            // Called once directly, so the list and the CheckChanged hookup are set up now and not
            // only on the next reload.
            ParamsLoaded(null, null);
            IsMonitor = true;
        }


        private void Timer_Tick(object sender, EventArgs e)
        {
            // Skips the read when the project is not running or nothing is ticked.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true || _monitors.Count == 0) return;

            // Results are matched back by SerialNumber, so their order does not matter, and a
            // value for a code that has no row is dropped.
            ProjectManager.Instance.CurrentProject.ReadParams(_monitors).ForEach(val =>
            {
                var model = MonitorParams.FirstOrDefault(x => x.SerialNumber == val.SerialNumber);
                if (model != null) model.Value = ParamReader.ReadStringVal(val);
            });
        }

        public void DisposeData()
        {
            ServoEvents.ParamsLoaded -= ParamsLoaded;
            // Stops reload handling and polling; MonitorParams and _monitors keep their contents.
            _timer.Stop();
        }

        private void ParamsLoaded(object sender, EventArgs e)
        {
            // Removing before adding keeps this instance subscribed only once, however often
            // ParamsLoaded runs.
            FreeMonitorModel.CheckChanged -= CheckChanged;
            FreeMonitorModel.CheckChanged += CheckChanged;

            // The rebuild runs on the dispatcher thread that owns the bound collections; with no
            // Application, nothing is rebuilt.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                Parameters.Clear();
                InitList(_lastNode);
            });
        }

        public void InitList(TreeNode node)
        {
            _lastNode = node;
            List<string> items = new();
            // Collects codes from the node and all its descendants, depth first, taking a node's
            // own items before its children's.
            LoadItems(node, ref items);
            var pams = ProjectManager.Instance.CurrentProject?.GetParamsByName(items, true);

            // 232指令组通过模式过滤
            if (pams?.Count == 0 && items.Count == 1 && int.TryParse(items[0], out var mode))
            {
                // If the single item is a number that matched no parameter name, it is treated as
                // a mode. For example, an item "3" that resolves to nothing is looked up as mode
                // 3.
                pams = ProjectManager.Instance.CurrentProject?.GetParamsByFitMode(mode);
            }

            Application.Current?.Dispatcher.Invoke(() =>
            {
                Parameters.Clear();
                if (pams != null && pams.Count > 0)
                {
                    // Rows are created unticked with an empty Value, even when their code is
                    // already in MonitorParams.
                    pams.ForEach(p => Parameters.Add(new FreeMonitorModel
                    {
                        SerialNumber = p.SerialNumber,
                        Name = p.Name,
                        Unit = p.Unit,
                    }));
                }
                RaisePropertyChanged("Parameters");
            });
        }

        /// <summary>
        /// Appends into the caller's list; a node may carry its own items as well as children.
        /// </summary>
        private void LoadItems(TreeNode node, ref List<string> items)
        {
            if (node == null) return;
            if (node.Items?.Count > 0) items.AddRange(node.Items);
            if (node.Children?.Count > 0)
                foreach (var item in node.Children)
                {
                    LoadItems(item, ref items);
                }
        }

        private void CheckChanged(object sender, NameBoolEventArgs e)
        {
            if (e == null) return;

            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (e.Value)
                {
                    // A tick for a code that is already monitored is ignored, so each code appears
                    // at most once in both lists.
                    if (!_monitors.Exists(x => x.SerialNumber == e.Name))
                    {
                        _monitors.Add(new(e.Name));
                        // Name and Unit come from the project's parameter info, and Value shows
                        // "0" until the next timer tick reads the real value.
                        var param = ProjectManager.Instance.CurrentProject.GetParamInfo(e.Name);
                        MonitorParams.Add(new FreeMonitorModel { SerialNumber = e.Name, Name = param.Name, Unit = param.Unit, Value = "0" });
                    }
                }
                else
                {
                    // Unticking removes the code from polling and removes its row; both steps do
                    // nothing if the code is absent.
                    _monitors.RemoveAll(x => x.SerialNumber == e.Name);
                    var model = MonitorParams.FirstOrDefault(x => x.SerialNumber == e.Name);
                    if (model != null) MonitorParams.Remove(model);
                }

                RaisePropertyChanged("MonitorParams");
            });
        }

        private void Delete()
        {
            // Every command first needs a selected item that is still in MonitorParams.
            if (SeledItem == null || !MonitorParams.Contains(SeledItem)) return;

            MonitorParams.Remove(SeledItem);
            // Selection moves to the new first row, or to null when the list is now empty.
            SeledItem = MonitorParams.FirstOrDefault();
            RaisePropertyChanged("MonitorParams");
        }

        private void DeleteAll()
        {
            // Clears all rows only while some row is selected.
            if (SeledItem == null || !MonitorParams.Contains(SeledItem)) return;

            MonitorParams.Clear();
            SeledItem = null;
            RaisePropertyChanged("MonitorParams");
        }

        private void MoveUp()
        {
            if (SeledItem == null || !MonitorParams.Contains(SeledItem)) return;

            var index = MonitorParams.IndexOf(SeledItem);
            // The first row cannot move up.
            if (index == 0) return;

            MonitorParams.Move(index, index - 1);
        }

        private void MoveDown()
        {
            if (SeledItem == null || !MonitorParams.Contains(SeledItem)) return;

            var index = MonitorParams.IndexOf(SeledItem);
            // The last row cannot move down.
            if (index == MonitorParams.Count - 1) return;

            MonitorParams.Move(index, index + 1);
        }

        private void MoveTop()
        {
            if (SeledItem == null || !MonitorParams.Contains(SeledItem)) return;

            var index = MonitorParams.IndexOf(SeledItem);
            // Move shifts the rows in between by one; for example, moving index 3 to 0 puts rows 0
            // to 2 at positions 1 to 3.
            MonitorParams.Move(index, 0);
        }

        private void MoveBottom()
        {
            if (SeledItem == null || !MonitorParams.Contains(SeledItem)) return;

            var index = MonitorParams.IndexOf(SeledItem);
            MonitorParams.Move(index, MonitorParams.Count - 1);
        }
    }

    /// <summary>
    /// One parameter row: its code, name, unit, latest formatted value and tick state.
    /// </summary>
    public class FreeMonitorModel : BaseViewModel
    {
        private bool _isCheck;
        private string _value, _serialNo, _name, _unit;

        /// <summary>
        /// 事件定义，发送NameBoolEventArgs事件
        /// </summary>
        public static EventHandler<NameBoolEventArgs> CheckChanged;

        public bool IsChecked
        {
            get { return _isCheck; }
            set
            {
                // Only a real change raises the event, so setting the same value again does not
                // add or remove the code twice; because the event is static, every subscriber sees
                // ticks from every row.
                if (_isCheck != value)
                {
                    _isCheck = value;
                    RaisePropertyChanged("IsChecked");
                    CheckChanged?.Invoke(this, new NameBoolEventArgs(value, SerialNumber));
                }
            }
        }

        public string SerialNumber
        {
            // These getters turn null into an empty string, so bindings and SerialNumber
            // comparisons never see null.
            get { return _serialNo ?? string.Empty; }
            set { _serialNo = value; }
        }

        public string Name
        {
            get { return _name ?? string.Empty; }
            set { _name = value; }
        }

        public string Unit
        {
            get { return _unit ?? string.Empty; }
            set { _unit = value; }
        }

        public string Value
        {
            get { return _value ?? string.Empty; }
            // Only Value notifies the view; the timer updates it on rows already shown, while the
            // other text properties are set when a row is created.
            set { _value = value; RaisePropertyChanged("Value"); }
        }
    }
}
