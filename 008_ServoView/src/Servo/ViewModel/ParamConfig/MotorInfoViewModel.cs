/*
 * Shows motor parameters on one grid, from one of two sources. Init loads the open project's PA
 * parameters, refreshed from the drive when it is online. SelectedMotor and ShowMotor load a
 * stored model instead. The models are kept in _motors, loaded from XML when the object is built.
 * Every change (new, save, delete, import) rewrites the file through SaveDb, which also rebuilds
 * the Motors name list. Save copies the grid's words back into the selected model. WriteToDrive
 * sends a model to the drive and then reloads the drive's values. Between InitEvents and
 * DisposeEvents, each ParamsLoaded event runs Init again on the UI thread.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using ServoView;
using ServoView.View.ParamConfig;

namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 电机信息: the motor parameters (PA group) of the drive, and a store of user-defined motors
    /// (config/NewMotorInfos.xml beside the program) that can be defined, saved, written to the
    /// drive, deleted, exported and imported.
    /// </summary>
    public class MotorInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// The path is resolved against the program's base directory, not the working directory, so
        /// the same file is used however the program is started.
        /// </summary>
        private static readonly string DbFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "NewMotorInfos.xml");

        /// <summary>
        /// Init passes these names unchanged to GetParamsByName.
        /// </summary>
        private static readonly List<string> Addresses = new List<string>
        {
            "PA-01.0", "PA-02.1", "PA-04", "PA-05", "PA-06", "PA-07", "PA-08", "PA-09",
            "PA-43", "PA-44", "PA-45", "PA-46", "PA-47", "PA-48", "PA-49", "PA-50", "PA-51", "PA-52", "PA-53", "PA-54", "PA-56",
        };

        /// <summary>
        /// Models are matched by Name everywhere (select, save, write, delete). Because
        /// FirstOrDefault is used, only the first of any equal names can be reached.
        /// </summary>
        private List<NewMotorInfo> _motors = new List<NewMotorInfo>();
        private string _selectedMotor;

        public ObservableCollection<ShowMotorInfo> Parameters { get; set; } = new ObservableCollection<ShowMotorInfo>();

        /// <summary>
        /// 型号
        /// </summary>
        public ObservableCollection<string> Motors { get; set; } = new ObservableCollection<string>();

        public string SelectedMotor
        {
            get => _selectedMotor;
            set
            {
                _selectedMotor = value;
                RaisePropertyChanged(nameof(SelectedMotor));
                // An unknown or null name finds no model, and ShowMotor then leaves the grid as it
                // was.
                ShowMotor(_motors.FirstOrDefault(x => x.Name == value));
            }
        }

        public ICommand NewCommand => new RelayCommand(NewMotor);
        public ICommand SaveCommand => new RelayCommand(Save);
        public ICommand ReadCommand => new RelayCommand(ReadFromDrive);
        public ICommand WriteCommand => new RelayCommand(WriteToDrive);
        public ICommand DeleteCommand => new RelayCommand(Delete);
        /// <summary>
        /// Switches to the identification page through the left menu. Nothing happens when no left
        /// menu is set.
        /// </summary>
        public ICommand IdentifyCommand => new RelayCommand(() => ViewHelper.LeftMenu?.VirtualClick("IdentifyMenuConfig"));
        public ICommand ExportCommand => new RelayCommand(Export);
        public ICommand ImportCommand => new RelayCommand(Import);

        public MotorInfoViewModel()
        {
            // Only the stored models are loaded here; the drive's values wait for Init.
            LoadDb();
        }

        public void InitEvents()
        {
            // Removing the handler before adding it keeps a single subscription even when
            // InitEvents is called repeatedly.
            ServoEvents.ParamsLoaded -= ParamsLoaded;
            ServoEvents.ParamsLoaded += ParamsLoaded;
        }

        public void DisposeEvents()
        {
            ServoEvents.ParamsLoaded -= ParamsLoaded;
        }

        private void ParamsLoaded(object sender, EventArgs e)
        {
            // Init changes the bound Parameters collection, so it is run on the UI thread. Invoke
            // blocks the caller until Init ends, and nothing runs when there is no Application.
            Application.Current?.Dispatcher.Invoke(Init);
        }

        /// <summary>
        /// Shows the drive's (or the project's) motor parameters.
        /// </summary>
        public void Init()
        {
            var project = ProjectManager.Instance.CurrentProject;
            // The grid is cleared before the project check, so without a project it ends up empty.
            Parameters.Clear();
            if (project == null)
                return;
            // A null result is treated as an empty list.
            var list = project.GetParamsByName(Addresses, false) ?? new List<RealParaItem>();
            ServoView.ViewModel.Base.DriveValues.ReadIfOnline(project, list);
            // The value column shows the row's text: the drive's value, in the unit column's unit.
            list.ForEach(x => Parameters.Add(new ShowMotorInfo(x) { ShowValue = x.ShowValue }));
            RaisePropertyChanged(nameof(Parameters));
        }

        private void ShowMotor(NewMotorInfo info)
        {
            if (info == null)
                return;
            Parameters.Clear();
            AllItems(info).ForEach(x =>
            {
                // The stored words are only shown: nothing goes to the open project.
                var rpi = x.Convert(false);
                rpi.SetShowValue(x.Shorts, true);
                var row = new ShowMotorInfo(rpi, true);
                row.ShowOwnValue();
                Parameters.Add(row);
            });
            RaisePropertyChanged(nameof(Parameters));
        }

        private static List<RealParaItemSave> AllItems(NewMotorInfo info)
        {
            var items = new List<RealParaItemSave>();
            if (info.EncoderType != null) items.Add(info.EncoderType);
            items.AddRange(info.Page1);
            items.AddRange(info.Page2);
            items.AddRange(info.PageDDR);
            items.AddRange(info.Page2PA05To10);
            items.AddRange(info.Page3Params);
            // Items without words are dropped, and for each serial number the last source wins.
            // For example, if Page1 and Page3Params both hold the same SerialNumber, the result
            // keeps Page3Params's words at Page1's position. GroupBy keeps groups in the order
            // their keys first appear.
            return items.Where(x => x != null && x.Shorts != null).GroupBy(x => x.SerialNumber).Select(x => x.Last()).ToList();
        }

        private void LoadDb()
        {
            // A missing file or a null load gives an empty list, so _motors is never set to null.
            _motors = File.Exists(DbFile) ? XmlHelper.LoadList<NewMotorInfo>(DbFile) ?? new List<NewMotorInfo>() : new List<NewMotorInfo>();
            RefreshNames();
        }

        private void SaveDb()
        {
            // Creates the config folder on the first save; CreateDirectory does nothing if the
            // folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(DbFile));
            XmlHelper.WriteXml(_motors, DbFile);
            RefreshNames();
        }

        private void RefreshNames()
        {
            Motors.Clear();
            _motors.ForEach(x => Motors.Add(x.Name));
            RaisePropertyChanged(nameof(Motors));
        }

        /// <summary>
        /// 定义新电机
        /// </summary>
        private void NewMotor()
        {
            var win = new NewMotorMain(_motors.Select(x => x.Name).ToList());
            if (win.ShowDialogWithOwner() == true && win.NewInfo != null)
            {
                _motors.Add(win.NewInfo);
                SaveDb();
                // Selecting the new model by name shows its stored values at once through the
                // SelectedMotor setter.
                SelectedMotor = win.NewInfo.Name;
            }
        }

        /// <summary>
        /// 保存到库: the shown values become the selected model's values.
        /// </summary>
        private void Save()
        {
            var info = _motors.FirstOrDefault(x => x.Name == SelectedMotor);
            if (info == null)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请选择型号"));
                return;
            }
            // Items are matched by SerialNumber, and items not on the grid keep their stored
            // words. If the grid shows drive values after Init rather than the model, those drive
            // values are what get stored.
            foreach (var item in AllItems(info))
            {
                var shown = Parameters.FirstOrDefault(x => x.RealPara?.SerialNumber == item.SerialNumber);
                if (shown?.RealPara != null)
                    item.SetShorts(shown.RealPara.Shorts);
            }
            SaveDb();
            Message.Show(Servo.Resources.Properties.Resources.SaveToDB);
        }

        /// <summary>
        /// 从驱动器读取
        /// </summary>
        private void ReadFromDrive()
        {
            // A missing project and a stopped one both count as offline.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            Init();
        }

        /// <summary>
        /// 写入驱动器: the selected model's values.
        /// </summary>
        private void WriteToDrive()
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            var info = _motors.FirstOrDefault(x => x.Name == SelectedMotor);
            if (info == null)
                return;
            // One value per kept item comes first, then the model's SpecialParams, all sent in a
            // single WriteParams call.
            var vals = AllItems(info).Select(x => new ServoParaVal(x.SerialNumber, x.Shorts)).ToList();
            vals.AddRange(info.SpecialParams);
            try
            {
                project.WriteParams(vals, true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Message.Show(ex.Message);
            }
            // Runs whether or not the write failed. It reloads the grid from the project and
            // drive, so the model's stored words are no longer shown.
            Init();
        }

        /// <summary>
        /// 删除型号
        /// </summary>
        private void Delete()
        {
            var info = _motors.FirstOrDefault(x => x.Name == SelectedMotor);
            if (info == null)
                return;
            // Any result other than true from the message box cancels the deletion.
            if (Message.Show(LanguageManager.Instance.GetResoucesString("删除型号") + " " + info.Name + "?", Servo.Resources.Properties.Resources.WarnTip, MessageBoxButton.OKCancel) != true)
                return;
            _motors.Remove(info);
            SaveDb();
            // The grid returns to the project's values, since the deleted model can no longer be
            // shown.
            Init();
        }

        private void Export()
        {
            var dlg = new SaveFileDialog { Filter = "XML|*.xml", FileName = "NewMotorInfos.xml" };
            if (dlg.ShowDialog() != true)
                return;
            // Exports the list in memory, which matches the library file after every SaveDb.
            XmlHelper.WriteXml(_motors, dlg.FileName);
        }

        /// <summary>
        /// Adds the models of a file; a model whose name exists already is replaced.
        /// </summary>
        private void Import()
        {
            var dlg = new OpenFileDialog { Filter = "XML|*.xml" };
            if (dlg.ShowDialog() != true)
                return;
            var list = XmlHelper.LoadList<NewMotorInfo>(dlg.FileName);
            // A null result leaves the library untouched.
            if (list == null)
                return;
            foreach (var item in list)
            {
                // Removing every stored model with the same name before adding moves the imported
                // one to the end. For example, importing A into [A, B] gives [B, A]. Duplicate
                // names inside the file collapse to the last one.
                _motors.RemoveAll(x => x.Name == item.Name);
                _motors.Add(item);
            }
            // The merged list is saved at once; the grid and the selection are left as they were.
            SaveDb();
        }
    }
}
