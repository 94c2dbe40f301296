/*
 * Backs a motor-selection screen: eight option lists are loaded from MotorInformation, and every
 * selection change re-filters the motor catalogue into _motorInfos and clears the result grid.
 * Determination validates the current project, computes inertia ratio, speed and torque ratios for
 * each filtered motor against the project's shaft data, and keeps the motors that pass the
 * project's LevelSet thresholds. It sorts them by power and fills MotorDisplays through
 * RefreshMotorInfo. RefreshForm restores level sets and selections from the project's saved
 * search, and GetSearch packs the current selections back into a MotorSearch. Any LevelSet value
 * change empties the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using Servo.BaseTool;
using ServoView;
using ServoView.View.MotorSelection;
using MotorInfo = MotorSelection.Definition.Class.MotorInfo;

namespace Servo.ViewModel.MotorSelection
{
    public class MotorSelectViewModel : BaseViewModel
    {
        /// <summary>
        /// Rebuilt from the current project's level sets in the constructor and again in
        /// RefreshForm, by clearing and re-adding rather than by replacing the collection.
        /// </summary>
        public ObservableCollection<LevelSet> LevelSets { get; set; } = new ObservableCollection<LevelSet>();
        public ObservableCollection<MotorSelectDisplay> MotorDisplays { get; set; } = new ObservableCollection<MotorSelectDisplay>();
        /// <summary>
        /// These option lists are plain Lists, so after InitComboBox refills them it raises
        /// PropertyChanged on each property name to make the view rebind.
        /// </summary>
        public List<ItemStruct> MotorSerials { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> InertiaTypes { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> Brakes { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> EncoderTypes { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> Flanges { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> UseVoltages { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> OilSeals { get; set; } = new List<ItemStruct>();
        public List<ItemStruct> CableInterfaceTypes { get; set; } = new List<ItemStruct>();
        /// <summary>
        /// The project's own list object, which Determination passes to IsShow to decide which
        /// results are kept.
        /// </summary>
        private List<LevelSet> _levelSets;
        private ItemStruct _motorSerialItem;
        private ItemStruct _inertiaTypeItem;
        private ItemStruct _brakeItem;
        private ItemStruct _encoderTypeItem;
        private ItemStruct _flangeItem;
        private ItemStruct _useVoltageItem;
        private ItemStruct _oilSealItem;
        private ItemStruct _cableInterfaceTypeItem;
        private int _rowIndex;
        /// <summary>
        /// Holds the catalogue narrowed by the current selections; ComboChanged rewrites it, and
        /// RefreshMotorInfo looks up rated limits here by motor name.
        /// </summary>
        private List<MotorInfo> _motorInfos;
        /// <summary>
        /// Every selection setter stores the value, notifies, and then calls ComboChanged, which
        /// reads all eight selections. While InitComboBox or RefreshForm assigns them one by one,
        /// each filter pass runs with the not-yet-assigned selections still at their earlier
        /// values.
        /// </summary>
        public ItemStruct MotorSerialItem
        {
            get { return _motorSerialItem; }
            set { _motorSerialItem = value; RaisePropertyChanged("MotorSerialItem");ComboChanged(); }
        }
        public ItemStruct InertiaTypeItem
        {
            get { return _inertiaTypeItem; }
            set { _inertiaTypeItem = value; RaisePropertyChanged("InertiaTypeItem"); ComboChanged(); }
        }
        public ItemStruct BrakeItem
        {
            get { return _brakeItem; }
            set { _brakeItem = value; RaisePropertyChanged("BrakeItem"); ComboChanged(); }
        }

        public ItemStruct EncoderTypeItem
        {
            get { return _encoderTypeItem; }
            set { _encoderTypeItem = value; RaisePropertyChanged("EncoderTypeItem"); ComboChanged(); }
        }

        public ItemStruct FlangeItem
        {
            get { return _flangeItem; }
            set { _flangeItem = value; RaisePropertyChanged("FlangeItem"); ComboChanged(); }
        }

        public ItemStruct UseVoltageItem
        {
            get { return _useVoltageItem; }
            set { _useVoltageItem = value; RaisePropertyChanged("UseVoltageItem"); ComboChanged(); }
        }

        public ItemStruct OilSealItem
        {
            get { return _oilSealItem; }
            set { _oilSealItem = value; RaisePropertyChanged("OilSealItem"); ComboChanged(); }
        }

        public ItemStruct CableInterfaceTypeItem
        {
            get { return _cableInterfaceTypeItem; }
            set { _cableInterfaceTypeItem = value; RaisePropertyChanged("CableInterfaceTypeItem"); ComboChanged(); }
        }

        /// <summary>
        /// Zero-based index of the grid row; OpenMotorInfo ignores any value outside MotorDisplays.
        /// </summary>
        public int RowIndex
        {
            get { return _rowIndex; }
            set { _rowIndex = value; RaisePropertyChanged("RowIndex"); }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand bound to Determination.
        /// </summary>
        public ICommand DeterminationCommand
        {
            get
            {
                return new RelayCommand(Determination);
            }
        }
        private List<JudgementResult> _results = new List<JudgementResult>();
        public MotorSelectViewModel()
        {
            // The option lists are filled first; each default assignment there triggers a filter
            // pass.
            _levelSets = MotorProject.CurProject.LevelSets;
            InitComboBox();
            LevelSets.Clear();
            _levelSets.ForEach(x => LevelSets.Add(x));
            RaisePropertyChanged("LevelSets");
            // Replaces the filtered list with the full catalogue. Determination calls ComboChanged
            // before using _motorInfos, so the filters are applied again at that point.
            _motorInfos = MotorInformation.MotorInfos.Motors;
            // Subscribes to a static event. A change to any level-set value clears the results, so
            // a grid is never shown against thresholds other than the ones it was judged with.
            LevelSet.ValueChanged += (s, e) =>
            {
                MotorDisplays.Clear();
            };
        }

        /// <summary>
        /// Refills and republishes every option list, then selects defaults. On an empty list,
        /// FirstOrDefault or LastOrDefault yields the type's default value.
        /// </summary>
        private void InitComboBox()
        {
            MotorSerials.Clear();
            InertiaTypes.Clear();
            Brakes.Clear();
            EncoderTypes.Clear();
            Flanges.Clear();
            UseVoltages.Clear();
            OilSeals.Clear();
            CableInterfaceTypes.Clear();
            MotorSerials.AddRange(MotorInformation.GetMotorSerial());
            InertiaTypes.AddRange(MotorInformation.GetInertiaType());
            Brakes.AddRange(MotorInformation.GetBrake());
            EncoderTypes.AddRange(MotorInformation.GetEncoderType());
            Flanges.AddRange(MotorInformation.GetFlange());
            UseVoltages.AddRange(MotorInformation.GetUseVoltage());
            OilSeals.AddRange(MotorInformation.GetOilSeal());
            CableInterfaceTypes.AddRange(MotorInformation.GetCableInterfaceType());
            RaisePropertyChanged("MotorSerials");
            RaisePropertyChanged("InertiaTypes");
            RaisePropertyChanged("Brakes");
            RaisePropertyChanged("EncoderTypes");
            RaisePropertyChanged("Flanges");
            RaisePropertyChanged("UseVoltages");
            RaisePropertyChanged("OilSeals");
            RaisePropertyChanged("CableInterfaceTypes");
            MotorSerialItem = MotorSerials.FirstOrDefault();
            InertiaTypeItem = InertiaTypes.FirstOrDefault();
            BrakeItem = Brakes.FirstOrDefault();
            // Encoder type, voltage and oil seal default to the last entry, and the other
            // selections default to the first.
            EncoderTypeItem = EncoderTypes.LastOrDefault();
            FlangeItem = Flanges.FirstOrDefault();
            UseVoltageItem = UseVoltages.LastOrDefault();
            OilSealItem = OilSeals.LastOrDefault();
            CableInterfaceTypeItem = CableInterfaceTypes.FirstOrDefault();
        }
        /// <summary>
        /// Narrows the catalogue one criterion at a time with FindAll. Some values skip their
        /// filter: voltage 2, encoder type 4, and 0 for serial, flange, inertia type and cable
        /// interface. For example, with voltage 2, serial 0, flange 0, inertia 0, cable 0 and
        /// encoder 4, only the brake and oil-seal filters remain.
        /// </summary>
        private void ComboChanged()
        {
            int motorSerial = _motorSerialItem.IntValue;
            int useVoltage = _useVoltageItem.IntValue;
            int inertiaType = _inertiaTypeItem.IntValue;
            int flange = _flangeItem.IntValue;
            int encoderType = _encoderTypeItem.IntValue;
            int brake = _brakeItem.IntValue;
            int oilSeal = _oilSealItem.IntValue;
            int cableInterfaceType = _cableInterfaceTypeItem.IntValue;
            // Each pass restarts from the full catalogue, so earlier selections never stack.
            _motorInfos = MotorInformation.MotorInfos.Motors;
            if (useVoltage != 2)
                _motorInfos = _motorInfos.FindAll(item => item.UseVoltage == useVoltage);

            if (motorSerial != 0)
                _motorInfos = _motorInfos.FindAll(item => item.MotorSerial == motorSerial);

            if (flange != 0)
                _motorInfos = _motorInfos.FindAll(item => item.Flange == flange);

            if (inertiaType != 0)
                _motorInfos = _motorInfos.FindAll(item => item.InertiaType == inertiaType);

            if (cableInterfaceType != 0)
                _motorInfos = _motorInfos.FindAll(item => item.CableInterfaceType == cableInterfaceType);
            if (encoderType != 4)
                _motorInfos = _motorInfos.FindAll(item => item.EncoderType == encoderType);

            // Brake and oil seal have no skip value and always require an exact match.
            _motorInfos = _motorInfos.FindAll(item => item.Brake == brake);

            _motorInfos = _motorInfos.FindAll(item => item.OilSeal == oilSeal);
            // Results already shown may no longer fit the new filters, so they are discarded.
            MotorDisplays.Clear();
        }

        /// <summary>
        /// Copies the IntValue of each current selection into a MotorSearch, field for field, in
        /// the same shape that RefreshForm reads back.
        /// </summary>
        public MotorSearch GetSearch()
        {
            return new MotorSearch()
            {
                MotorSerial = _motorSerialItem.IntValue,
                InertiaType = _inertiaTypeItem.IntValue,
                Brake = _brakeItem.IntValue,
                EncoderType = _encoderTypeItem.IntValue,
                Flange = _flangeItem.IntValue,
                UseVoltage = _useVoltageItem.IntValue,
                OilSeal = _oilSealItem.IntValue,
                CableInterfaceType = _cableInterfaceTypeItem.IntValue
            };
        }
        /// <summary>
        /// Reselects each option whose IntValue matches the project's saved search. When no entry
        /// matches, FirstOrDefault yields the default value. Each assignment re-runs ComboChanged.
        /// </summary>
        public void RefreshForm()
        {
            _levelSets = MotorProject.CurProject.LevelSets;
            LevelSets.Clear();
            _levelSets.ForEach(x => LevelSets.Add(x));
            RaisePropertyChanged("LevelSets");
            var m = MotorProject.CurProject.MotorSearchInfo;
            MotorSerialItem = MotorSerials.FirstOrDefault(x => x.IntValue == m.MotorSerial);
            InertiaTypeItem = InertiaTypes.FirstOrDefault(x => x.IntValue == m.InertiaType);
            BrakeItem = Brakes.FirstOrDefault(x => x.IntValue == m.Brake);
            EncoderTypeItem = EncoderTypes.FirstOrDefault(x => x.IntValue == m.EncoderType);
            FlangeItem = Flanges.FirstOrDefault(x => x.IntValue == m.Flange);
            UseVoltageItem = UseVoltages.FirstOrDefault(x => x.IntValue == m.UseVoltage);
            OilSealItem = OilSeals.FirstOrDefault(x => x.IntValue == m.OilSeal);
            CableInterfaceTypeItem = CableInterfaceTypes.FirstOrDefault(x => x.IntValue == m.CableInterfaceType);
        }

        /// <summary>
        /// Builds one grid row per result, keeping the order of the list it is given. Each row gets
        /// the catalogue entry with the same MotorName for the rated and maximum limits that feed
        /// the status images.
        /// </summary>
        private void RefreshMotorInfo(List<JudgementResult> results)
        {
            MotorDisplays.Clear();
            for (int i = 0; i < results.Count; i++)
            {
                var item = new MotorSelectDisplay();
                var mi = _motorInfos.Find(item => item.MotorName == results[i].MotorName);
                // The displayed index is one-based.
                item.Index = i + 1;
                item.MotorName = results[i].MotorName;
                item.Power = results[i].Power;
                // The shown value is rounded to UnitProcess.FractionalPrecision digits, while the
                // image is chosen from the unrounded ratio.
                item.InertiaRatio = Math.Round(results[i].InertiaRatio, UnitProcess.FractionalPrecision);
                item.IRImage = MotorUtility.GetImage(results[i].InertiaRatio, mi.InertiaMultiple);
                item.IRToolTip = MotorUtility.ImageDescription1;

                item.Speed = Math.Round(results[i].Speed, UnitProcess.FractionalPrecision);
                item.SpeedImage = MotorUtility.GetImage(results[i].Speed, mi.RatedSpeed, mi.MaximumSpeed);
                item.SpeedToolTip = MotorUtility.ImageDescription2;

                // The three torque-based ratios are multiplied by 100 for display. For example, a
                // ratio of 0.456 shows as 45.6 when the precision allows one digit, and the image
                // still receives 0.456.
                item.AverageLoad = Math.Round(results[i].AverageLoad * 100, UnitProcess.FractionalPrecision);
                item.ALImage = MotorUtility.GetImage(results[i].AverageLoad);
                item.ALToolTip = MotorUtility.ImageDescription3;

                item.FrictionTorque = Math.Round(results[i].FrictionTorque * 100, UnitProcess.FractionalPrecision);
                item.FTImage = MotorUtility.GetImage(results[i].FrictionTorque);
                item.FTToolTip = MotorUtility.ImageDescription4;

                item.MaximumTorque = Math.Round(results[i].MaximumTorque * 100, UnitProcess.FractionalPrecision);
                item.MTImage = MotorUtility.GetImage(results[i].MaximumTorque);
                item.MTToolTip = MotorUtility.ImageDescription5;

                MotorDisplays.Add(item);
            }
            RaisePropertyChanged("MotorDisplays");
        }

        /// <summary>
        /// Opens the detail dialog for the motor in the selected row and does nothing when RowIndex
        /// is out of range.
        /// </summary>
        public void OpenMotorInfo()
        {
            if (RowIndex < 0 || RowIndex >= MotorDisplays.Count)
                return;
            new ServoView.View.MotorSelection.MotorInfo(MotorDisplays[RowIndex].MotorName).ShowDialogWithOwner();
        }

        void Determination()
        {
            // A project with exactly one part entry stops here with a message; any other count
            // passes this check.
            if (MotorProject.CurProject.PartInfos.Count == 1)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("当前没有连结机构，无法进行判定"));
                return;
            }
            // Motion data is required, because both the interval torques and the maximum speed are
            // derived from it.
            if (MotorProject.CurProject.MotionInfos.Count == 0)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("运动模型无法输入"));
                return;
            }
            // The project's shaft data supplies JL, which is used in the inertia ratio, and TF,
            // which is used in the friction ratio.
            var accept = MotorProject.CurProject.MotorShaftData;
            _results.Clear();
            // Reapplies the current filters, because the constructor may have reset _motorInfos to
            // the full catalogue. The call also clears the grid.
            ComboChanged();
            _motorInfos.ForEach(m =>
            {
                // Rotor inertia is scaled by 10^-3 both here and in InertiaRatio. For example,
                // with RotorInertia 0.25 and JL 0.001, the scaled value is 0.00025 and the ratio
                // is 0.001 / 0.00025 = 4.
                var t = Calculation.GetIntervalTorque(m.RotorInertia * Math.Pow(10, -3), accept,
                    MotorProject.CurProject.MotionInfos);
                // Peak torque over all intervals. Because it starts at 0, intervals with only
                // negative torque leave it at 0.
                double maxTorque = 0;
                t.ForEach(item =>
                {
                    if (item.Torque > maxTorque)
                        maxTorque = item.Torque;
                });
                // Speed is the project's maximum speed and is the same for every motor. The other
                // figures are divided by the motor's limits: an average torque of 0.3 against a
                // rated torque of 0.6 gives 0.5, which is shown as 50.
                JudgementResult result = new JudgementResult()
                {
                    MotorName = m.MotorName,
                    Power = m.Power,
                    InertiaRatio =
                        accept.JL / (m.RotorInertia * Math.Pow(10, -3)),
                    Speed = MotorProject.CurProject.GetMaxSpped(),
                    AverageLoad = Calculation.GetAverageLoad(t) / m.RatedTorque,
                    FrictionTorque = accept.TF / m.RatedTorque,
                    MaximumTorque = maxTorque / m.MaximumTorque
                };
                _results.Add(result);
            });
            // Keeps only the results that IsShow accepts under the project's level sets.
            _results = _results.FindAll(item => item.IsShow(_levelSets));
            if (_results.Count == 0)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("没有符合要求的电机，请重新配置"));
                return;
            }
            // Sorts in ascending order of power. List.Sort is not stable, so motors with equal
            // power may appear in any order.
            _results.Sort((a, b) => a.Power.CompareTo(b.Power));
            RefreshMotorInfo(_results);
        }
    }


    /// <summary>
    /// One row of the result grid. Each judged figure has a rounded value, an image string chosen
    /// by MotorUtility.GetImage, and a tooltip text.
    /// </summary>
    public class MotorSelectDisplay
    {
        public int Index { get; set; }
        public string MotorName { get; set; }
        public double Power { get; set; }
        public double InertiaRatio { get; set; }
        public string IRImage { get; set; }
        public string IRToolTip { get; set; }
        public double Speed { get; set; }
        public string SpeedImage { get; set; }
        public string SpeedToolTip { get; set; }
        public double AverageLoad { get; set; }
        public string ALImage { get; set; }
        public string ALToolTip { get; set; }
        public double FrictionTorque { get; set; }
        public string FTImage { get; set; }
        public string FTToolTip { get; set; }
        public double MaximumTorque { get; set; }
        public string MTImage { get; set; }
        public string MTToolTip { get; set; }
    }

}
