/*
 * Loads two parameter sets and compares them for a servo parameter comparison screen, then lists
 * the differences in a grid and can export them to Excel. Each side picks a source (form values,
 * drive values, defaults or a .svo file) and an axis. Changing a source reloads that side into
 * _mRawData or _mComparaData, and changing an axis re-checks the loaded data. Either change clears
 * ParamGroups. Compare checks that both sides are the same drive type, picks a parameter
 * description, and fills ParamGroups with one row per parameter whose text value differs. The two
 * DataGrid columns from the constructor get their headers set directly.
 */
using CommunityToolkit.Mvvm.Input;

using CustomView;

using Microsoft.Win32;

using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using Servo.ViewModel;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ServoView.ViewModel.ParamConfig
{
    /// <summary>
    /// 参数比较 ViewModel
    /// </summary>
    public class ParamCompareViewModel : BaseViewModel
    {
        /// <summary>
        /// Setting the same index again is ignored, except index 3 (file), so choosing the file
        /// source a second time reopens the file dialog and reloads. Any accepted value reloads the
        /// origin side through UpdateOrigin, which also clears the result grid.
        /// </summary>
        public int OriginIndex
        {
            get => _originIndex;
            set
            {
                if (_originIndex == value && value != 3)
                    return;

                _originIndex = value;

                RaisePropertyChanged(nameof(OriginIndex));

                UpdateOrigin();
            }
        }

        /// <summary>
        /// Same rule as OriginIndex: an unchanged value returns early unless it is 3. Accepted
        /// values reload the compare side through UpdateCompare.
        /// </summary>
        public int CompareIndex
        {
            get => _compareIndex;
            set
            {
                if (_compareIndex == value && value != 3)
                    return;

                _compareIndex = value;

                RaisePropertyChanged(nameof(CompareIndex));

                UpdateCompare();
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment re-runs the axis check on the data
        /// already loaded for the origin side. The source is not read again.
        /// </summary>
        public int OriginAxisIndex
        {
            get => _originAxisIndex;
            set
            {
                _originAxisIndex = value;

                RaisePropertyChanged(nameof(OriginAxisIndex));

                UpdateOriginAxis();
            }
        }

        /// <summary>
        /// Every assignment re-checks the already loaded compare data for the chosen axis. The
        /// source is not read again.
        /// </summary>
        public int CompareAxisIndex
        {
            get => _compareAxisIndex;
            set
            {
                _compareAxisIndex = value;

                RaisePropertyChanged(nameof(CompareAxisIndex));

                UpdateCompareAxis();
            }
        }

        /// <summary>
        /// Positions match the cases in DataSource: 0 form values, 1 drive values, 2 defaults, 3
        /// file. The constructor adds the labels in that order, so both must change together.
        /// </summary>
        public ObservableCollection<string> SourceList
        {
            get => _sourceList;
            set
            {
                _sourceList = value;

                RaisePropertyChanged(nameof(SourceList));
            }
        }

        /// <summary>
        /// Position n in this list is used as the AxisNum filter n in StationNo and Comparative.
        /// </summary>
        public ObservableCollection<string> AxisList
        {
            get => _axisList;
            set
            {
                _axisList = value;

                RaisePropertyChanged(nameof(AxisList));
            }
        }

        /// <summary>
        /// Besides raising the change, the text is written straight onto the first grid column
        /// given to the constructor. This step is skipped when that column is null.
        /// </summary>
        public string OriginHeader
        {
            get => _originHeader;
            set
            {
                _originHeader = value;

                RaisePropertyChanged(nameof(OriginHeader));

                if (C1 != null)
                    C1.Header = value;
            }
        }

        /// <summary>
        /// Writes the text onto the second grid column as well, when one was given.
        /// </summary>
        public string CompareHeader
        {
            get => _compareHeader;
            set
            {
                _compareHeader = value;

                RaisePropertyChanged(nameof(CompareHeader));

                if (C2 != null)
                    C2.Header = value;
            }
        }

        /// <summary>
        /// Holds the StationNo result for the compare side, either the no-data text or the servo
        /// type, version and file path.
        /// </summary>
        public string CompareTip
        {
            get => _compareTip;
            set
            {
                _compareTip = value;

                RaisePropertyChanged(nameof(CompareTip));
            }
        }

        /// <summary>
        /// Holds the StationNo result for the origin side.
        /// </summary>
        public string OriginTip
        {
            get => _originTip;
            set
            {
                _originTip = value;

                RaisePropertyChanged(nameof(OriginTip));
            }
        }


        /// <summary>
        /// Rows shown in the grid and read by Export. Comparative fills it, and every source or
        /// axis change empties it.
        /// </summary>
        public ObservableCollection<DifParaData> ParamGroups
        {
            get;
            set;
        } = new ObservableCollection<DifParaData>();


        /// <summary>
        /// Each read of the property builds a new RelayCommand around Compare.
        /// </summary>
        public ICommand CompareCommand => new RelayCommand(Compare);

        public ICommand ExportCommand => new RelayCommand(Export);

        /// <summary>
        /// Holds the origin-side data loaded by DataSource. The compare-side pair below works the
        /// same way for the other selector.
        /// </summary>
        private CompareSevroData _mRawData = new CompareSevroData();
        private string _rawFileName = "";

        private CompareSevroData _mComparaData = new CompareSevroData();
        private string _compareFileName = "";

        /// <summary>
        /// Shared by both sides. It holds the result of whichever load or axis check ran last, and
        /// Compare does nothing while it is false.
        /// </summary>
        private bool _dataState;

        /// <summary>
        /// Localized label texts taken once in the constructor and reused in every tip.
        /// </summary>
        private string _servo;
        private string _ver;
        private string _noData;
        /// <summary>
        /// The indexes start at -1 so that the constructor's assignments of 0 and 2 differ from the
        /// stored values and run the first loads.
        /// </summary>
        private int _originIndex = -1;
        private int _originAxisIndex;
        private int _compareIndex = -1;
        private int _compareAxisIndex;

        private ObservableCollection<string> _sourceList = new ObservableCollection<string>();
        private ObservableCollection<string> _axisList = new ObservableCollection<string>();
        private string _compareHeader;
        private string _originHeader = "比较";
        private string _originTip;
        private string _compareTip;

        /// <summary>
        /// Grid columns for the origin and compare values. Their headers follow OriginHeader and
        /// CompareHeader.
        /// </summary>
        private DataGridTextColumn C1;
        private DataGridTextColumn C2;

        /// <summary>
        /// Localized texts and list contents must be in place before the two index assignments at
        /// the end. Those assignments read SourceList and the label fields while loading both
        /// sides.
        /// </summary>
        public ParamCompareViewModel(DataGridTextColumn c1, DataGridTextColumn c2)
        {
            C1 = c1;
            C2 = c2;

            _servo = LanguageManager.Instance.GetResoucesString("伺服型号：");
            _ver = LanguageManager.Instance.GetResoucesString("固件版本：");
            _noData = LanguageManager.Instance.GetResoucesString("所选对象没有数据，请重新选择！");

            _sourceList.Clear();
            _sourceList.Add(LanguageManager.Instance.GetResoucesString("界面值"));
            _sourceList.Add(LanguageManager.Instance.GetResoucesString("驱动器值"));
            _sourceList.Add(LanguageManager.Instance.GetResoucesString("预设值"));
            _sourceList.Add(LanguageManager.Instance.GetResoucesString("文件"));

            if (ProjectManager.Instance.CurrentProject != null)
            {
                _axisList.Clear();
                // The loop runs from j = 0 to the numeric value of ServoAxisType inclusive. If
                // that value is 1, this gives "Axis-1" and "Axis-2". Position n in the selectors
                // selects AxisNum n in StationNo and Comparative.
                for (int i = (int)ProjectManager.Instance.CurrentProject.ServoAxisType, j = 0; j <= i; j++)
                {
                    _axisList.Add($"Axis-{j + 1}");
                }
            }
            else
            {
                _axisList.Add("Axis-1");
            }

            // 初始索引
            OriginIndex = 0;
            // Runs after the origin load, so the compare side starts with default values. Because
            // _dataState is shared, its value after construction comes from this load.
            CompareIndex = 2;
        }

        #region 比较

        /// <summary>
        /// Returns silently when the last load failed, when an index is unset, or when both sides
        /// are empty. A type or series mismatch shows a message and stops. Otherwise the
        /// description source is picked: when only the compare side is a file, the compare data's
        /// serial and version are used, and in every other case the origin data's are. Example:
        /// origin 0 with compare 3 uses the compare data, while origin 3 with compare 3 uses the
        /// origin data.
        /// </summary>
        private void Compare()
        {
            if (_dataState == false || OriginIndex < 0 || CompareIndex < 0 || _mRawData == null || _mComparaData == null || (_mRawData.Group.Count == 0 && _mComparaData.Group.Count == 0))
                return;

            // The origin values are always passed first. This matters for IsSameSerialNum, where
            // only a first argument of 0 is accepted against any value.
            var Name = IsSameSerialType(_mRawData.SevroSerial, _mComparaData.SevroSerial);
            var State = IsSameSerialNum(_mRawData.ServoSerialNum, _mComparaData.ServoSerialNum);

            if (Name == false || State == false)
            {
                Message.Show(LanguageManager.Instance
                        .GetResoucesString("两者驱动器的机型不一致!"));
                return;
            }

            // 判断 需要加载哪一个JSON文件 获取AllParameter类型的数据
            var totalData = JudgeAllPara(OriginIndex != 3 && CompareIndex == 3 ? _mComparaData : _mRawData);

            // 比较
            Comparative(totalData);
        }

        /// <summary>
        /// Needs at least one result row. Row 1 holds only the origin servo type, row 2 holds the
        /// localized column titles, and each ParamGroups row follows in grid order across seven
        /// text columns.
        /// </summary>
        private void Export()
        {
            if (ParamGroups.Count == 0)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("当前无可导出的数据！"));
                return;
            }

            // The suggested file name comes from the current project, or is empty when there is no
            // project.
            var dialog = new SaveFileDialog
            {
                Filter = "Excel|*.xls;*.xlsx;*.xlsm",
                AddExtension = true,
                DefaultExt = "xls",
                ValidateNames = true,
                RestoreDirectory = true,
                FileName = ProjectManager.Instance.CurrentProject?.GetSaveFileName() ?? string.Empty,
            };

            DataTable m_DBTable;

            DataRow dr, dr2;
            // Cancelling the dialog leaves without writing anything or showing a message.
            if (dialog.ShowDialog() == true)
            {
                m_DBTable = new System.Data.DataTable();

                m_DBTable.Columns.Add("C1", typeof(string));
                m_DBTable.Columns.Add("C2", typeof(string));
                m_DBTable.Columns.Add("C3", typeof(string));
                m_DBTable.Columns.Add("C4", typeof(string));
                m_DBTable.Columns.Add("C5", typeof(string));
                m_DBTable.Columns.Add("C6", typeof(string));
                m_DBTable.Columns.Add("C7", typeof(string));

                dr = m_DBTable.NewRow();
                dr[0] = _mRawData.SevroSerial; m_DBTable.Rows.Add(dr);
                dr2 = m_DBTable.NewRow();

                dr2[0] = Resources.SerialNo;
                dr2[1] = Resources.Name;
                dr2[2] = Resources.Axis;
                dr2[3] = OriginHeader;
                dr2[4] = Resources.Axis;
                dr2[5] = CompareHeader;
                dr2[6] = LanguageManager.Instance.GetResoucesString("修改生效方式");

                m_DBTable.Rows.Add(dr2);

                var converter = new StatesConvertor();

                for (int i = 0; i < ParamGroups.Count; i++)
                {
                    DataRow dr1 = m_DBTable.NewRow();

                    dr1[0] = ParamGroups[i].SerialNumber;
                    dr1[1] = LanguageManager.Instance.GetResoucesString(ParamGroups[i].Name);
                    dr1[2] = ParamGroups[i].RawAxis;
                    dr1[3] = ParamGroups[i].RawData;

                    dr1[4] = ParamGroups[i].ComparaAxis;
                    dr1[5] = ParamGroups[i].ComparaData;

                    // The last column is the text that StatesConvertor gives for the row's
                    // read-only flag and change state, the same pair the grid uses.
                    dr1[6] = converter.Convert(new object[] { ParamGroups[i].IsReadOnly, ParamGroups[i].ChangeState }, null, null, null).ToString();

                    m_DBTable.Rows.Add(dr1);
                }

                ExcelHelper.Export(m_DBTable, dialog.FileName);

                Message.Show(Resources.ExportSuccess);
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Ignores indexes outside SourceList. It builds the header from the selected source label,
        /// reloads _mRawData through DataSource (which may open a file dialog), and then checks the
        /// chosen axis.
        /// </summary>
        private void UpdateOrigin()
        {
            if (OriginIndex < 0 || OriginIndex >= SourceList.Count)
                return;

            OriginHeader = LanguageManager.Instance.GetResoucesString("原数据") + "("
                + SourceList[OriginIndex] + ")";

            // 状态提示
            string tip;

            // 选中的回调
            DataSource(OriginIndex, ref _mRawData, out _rawFileName, out tip);

            // 轴号提示
            StationNo(OriginAxisIndex, ref tip, _mRawData, _rawFileName);

            // StationNo assigns the tip on every path, so the text shown here is always its axis
            // result, not the loader's own tip.
            OriginTip = tip;

            // 清空
            ParamGroups.Clear();
            RaisePropertyChanged("ParamGroups");
        }

        /// <summary>
        /// Only re-filters the loaded origin data by the new axis and refreshes the tip. The
        /// starting empty tip is always replaced.
        /// </summary>
        private void UpdateOriginAxis()
        {
            // 状态提示
            string tip = string.Empty;

            // 轴号提示
            StationNo(OriginAxisIndex, ref tip, _mRawData, _rawFileName);

            OriginTip = tip;

            // 清空
            ParamGroups.Clear();
            RaisePropertyChanged("ParamGroups");
        }

        /// <summary>
        /// Mirrors UpdateOrigin for the compare side, writing into _mComparaData and
        /// _compareFileName.
        /// </summary>
        private void UpdateCompare()
        {
            if (CompareIndex < 0 || CompareIndex >= SourceList.Count)
                return;

            CompareHeader = LanguageManager.Instance.GetResoucesString("比较") + "("
                + SourceList[CompareIndex] + ")";

            // 状态提示
            string tip;

            // 选中的回调
            DataSource(CompareIndex, ref _mComparaData, out _compareFileName, out tip);

            // 轴号提示
            StationNo(CompareAxisIndex, ref tip, _mComparaData, _compareFileName);

            CompareTip = tip;

            // 清空
            ParamGroups.Clear();
            RaisePropertyChanged("ParamGroups");
        }

        /// <summary>
        /// Mirrors UpdateOriginAxis for the compare side.
        /// </summary>
        private void UpdateCompareAxis()
        {
            // 状态提示
            string tip = string.Empty;

            // 轴号提示
            StationNo(CompareAxisIndex, ref tip, _mComparaData, _compareFileName);

            CompareTip = tip;

            // 清空
            ParamGroups.Clear();
            RaisePropertyChanged("ParamGroups");
        }

        /// <summary>
        /// Sends the index to one loader per source. For any index other than 0 to 3 the data stays
        /// unchanged and the tip and file name stay empty. The grid is cleared in every case.
        /// </summary>
        private void DataSource(int index, ref CompareSevroData data1, out string fileName, out string tip)
        {
            fileName = "";
            tip = "";

            // 不同的源
            switch (index)
            {
                case 0:
                    InterfaceVal(ref data1, out tip, out fileName);
                    break;
                case 1:
                    DriveVal(ref data1, out tip, out fileName);
                    break;
                case 2:
                    DefaultVal(ref data1, out tip, out fileName);
                    break;
                case 3:
                    FileVal(ref data1, out tip, out fileName);
                    break;
            }

            // 清空
            ParamGroups.Clear();
            RaisePropertyChanged("ParamGroups");
        }

        /// <summary>
        /// Empty or missing data gives the no-data tip and returns without changing _dataState, so
        /// the flag keeps the value the loader set. Otherwise the tip lists servo type, version and
        /// file name (empty for non-file sources).
        /// </summary>
        private void StationNo(int index, ref string tip, CompareSevroData data, string fileName)
        {
            if (data == null || data.Group == null || data.Group.Count == 0)
            {
                tip = _noData;
                return;
            }

            // Index n selects items with AxisNum n, so "Axis-1" at index 0 matches AxisNum 0.
            var targetList = data.Group.FindAll(item => item.AxisNum == index);

            tip = targetList.Count switch
            {
                0 => _noData,
                _ => string.Format("{0}{1} {2}{3} {4}", _servo, data.SevroSerial, _ver, data.FileVersion, fileName),
            };
            // True only when at least one loaded item has the selected AxisNum.
            _dataState = targetList.Count != 0;
        }

        #endregion

        /// <summary>
        /// Builds the data from the project's form values. Device type, series and firmware come
        /// from DeviceInfo, with empty text or 0 when there is no project.
        /// </summary>
        private void InterfaceVal(ref CompareSevroData data, out string tip, out string fileName)
        {
            fileName = "";

            var info = ProjectManager.Instance.CurrentProject?.DeviceInfo;
            data = new CompareSevroData()
            {
                SevroSerial = info?.Servotype ?? string.Empty,
                ServoSerialNum = info?.Servoseries ?? 0,
                FileVersion = info?.Firmversion ?? string.Empty,
            };

            data.Group = ProjectManager.Instance.CurrentProject?.GetAllFormParams(true) ?? new List<ServoParaVal>();

            tip = data.Group.Count switch
            {
                0 => _noData,
                _ => string.Format("{0}{1} {2}{3}", _servo, data.SevroSerial, _ver, data.FileVersion),
            };

            _dataState = data.Group.Count != 0;
        }

        /// <summary>
        /// Builds the data from the project's values read from the drive, keeping only entries
        /// whose SerialNumber starts with "P".
        /// </summary>
        private void DriveVal(ref CompareSevroData data, out string tip, out string fileName)
        {
            fileName = "";

            var info = ProjectManager.Instance.CurrentProject?.DeviceInfo;

            data = new CompareSevroData()
            {
                SevroSerial = info?.Servotype ?? string.Empty,
                ServoSerialNum = info?.Servoseries ?? 0,
                FileVersion = info?.Firmversion ?? string.Empty,
            };

            data.Group = ProjectManager.Instance.CurrentProject?.GetAllRealParams() ?? new List<ServoParaVal>();

            if (data.Group.Count > 0)
            {
                // Null entries and entries without a serial number are removed along with any
                // entry that does not start with "P".
                data.Group = data.Group.Where(x => !string.IsNullOrEmpty(x?.SerialNumber) && x.SerialNumber.StartsWith("P")).ToList();
            }

            tip = data.Group.Count switch
            {
                0 => _noData,
                _ => string.Format("{0}{1} {2}{3}", _servo, data.SevroSerial, _ver, data.FileVersion),
            };

            _dataState = data != null && data.Group.Count != 0;
        }

        /// <summary>
        /// Uses the form parameter list only to know which serial numbers to include. Each value is
        /// rebuilt from that parameter's stored default, and serial numbers with no parameter info
        /// are skipped.
        /// </summary>
        private void DefaultVal(ref CompareSevroData data, out string tip, out string fileName)
        {
            fileName = "";

            var info = ProjectManager.Instance.CurrentProject?.DeviceInfo;
            data = new CompareSevroData()
            {
                SevroSerial = info?.Servotype ?? string.Empty,
                ServoSerialNum = info?.Servoseries ?? 0,
                FileVersion = info?.Firmversion ?? string.Empty,
            };

            // With no project this list is empty, so the loop below never reaches
            // CurrentProject.GetParamInfo.
            var list = ProjectManager.Instance.CurrentProject?.GetAllFormParams(true) ?? new List<ServoParaVal>();

            foreach (var item in list)
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamInfo(item.SerialNumber);
                if (para != null)
                {
                    var p = new ServoParaVal(para.SerialNumber);

                    p.SetValue(para.DefaultValue);
                    // For a bit field (start bit at least 0, length under 16), the default is
                    // merged into the parameter's first stored word by WordsHelper.BitWrite, and
                    // that single word becomes the value. Otherwise the plain default is set.
                    if (para.StartBit >= 0 && para.BitLength < 16)
                    {
                        short value = WordsHelper.BitWrite(para.Shorts[0], (short)para.DefaultValue, para.StartBit, para.BitLength, false);
                        p.SetValue(new[] { value });
                    }
                    else
                    {
                        p.SetValue(para.DefaultValue);
                    }

                    data.Group.Add(p);
                }
            }

            tip = data.Group.Count switch
            {
                0 => _noData,
                _ => $"{_servo}{data.SevroSerial} {_ver}{data.FileVersion}",
            };

            _dataState = data.Group.Count != 0;
        }

        /// <summary>
        /// Asks for a .svo file and loads it as SaveSevroPgroupData. The file path is returned as
        /// fileName and shown at the end of the tip.
        /// </summary>
        private void FileVal(ref CompareSevroData data, out string tip, out string fileName)
        {
            var dialog = new OpenFileDialog
            {
                Filter = "SVO|*.svo",
            };

            fileName = "";

            string filePath;

            if (dialog.ShowDialog() == true)
            {
                filePath = dialog.FileName.SafePath();
            }
            else
            {
                // On cancel, data is not reassigned, so the side keeps its previous contents while
                // _dataState becomes false.
                ParamGroups.Clear();
                RaisePropertyChanged("ParamGroups");
                tip = string.Empty;
                Message.Show(LanguageManager.Instance.GetResoucesString("没有选择文件！请选择文件"));
                _dataState = false;
                return;
            }

            var xml = XmlHelper.LoadXml<SaveSevroPgroupData>(filePath);

            // A file that cannot be loaded, or one without a FileVersion, gets the
            // unrecognized-file tip. UpdateOrigin and UpdateCompare later replace that tip with
            // StationNo's text.
            tip = xml == null || string.IsNullOrEmpty(xml.FileVersion) ? LanguageManager.Instance.GetResoucesString("无法识别该文件，请重新选择文件") : string.Format("{0}{1} {2}{3} {4}", _servo, xml.SevroSerial, _ver, xml.FileVersion, filePath);
            _dataState = xml != null && !string.IsNullOrEmpty(data.FileVersion);

            fileName = filePath;

            // An unreadable file leaves this side with a fresh, empty CompareSevroData.
            if (xml == null)
            {
                data = new CompareSevroData();
                return;
            }

            data = new CompareSevroData
            {
                SevroSerial = xml.SevroSerial,
                FileVersion = xml.FileVersion,
                ServoSerialNum = xml.ServoSerialNum
            };
            data.Group.AddRange(xml.Group);

            if (data.Group.Count > 0)
            {
                // Keeps only entries with a serial number starting with "P", as for drive values.
                data.Group = data.Group.Where(x => !string.IsNullOrEmpty(x?.SerialNumber) && x.SerialNumber.StartsWith("P")).ToList();
            }

            if (data.Group.Count > 0)
            {
                foreach (var item in data.Group)
                {
                    // Entries whose word array exists but is empty are refilled from their Value.
                    // A null array fails this test and is left as it is.
                    if (item.ShortsValue?.Length == 0)
                    {
                        item.SetValue(item.Value);
                    }
                }
            }
        }

        #region 判断 方法

        /// <summary>
        /// Compares only the origin items on the origin axis with the compare items on the compare
        /// axis, then replaces the grid rows. A null result (no differences) leaves the grid empty.
        /// </summary>
        private void Comparative(AllParameter totaldata)
        {
            var dataGroups = Comparison_Parameter(_mRawData.SevroSerial,
                                            _mRawData.Group.FindAll(item => item.AxisNum == OriginAxisIndex),
                                            _mComparaData.Group.FindAll(item => item.AxisNum == CompareAxisIndex),
                                            totaldata);

            ParamGroups.Clear();
            if (dataGroups != null && dataGroups.Count > 0)
            {
                dataGroups.ForEach(x =>
                {
                    ParamGroups.Add(x);
                });
            }

            RaisePropertyChanged("ParamGroups");
        }

        /// <summary>
        /// Uses the current project's loaded description for its current axis when one exists with
        /// a non-empty FileVersion. Otherwise, including when there is no project, it opens the
        /// description that ServoProject.FileCheck finds from the data's series, ServoSerialNo,
        /// type and version, and reads it.
        /// </summary>
        private static AllParameter JudgeAllPara(CompareSevroData data)
        {
            var parameter = new AllParameter();

            // 判断是否具备文件
            if (ProjectManager.Instance.CurrentProject == null ||
                !ProjectManager.Instance.CurrentProject.Params.AllParas.ContainsKey(ProjectManager.Instance.CurrentProject.CurrentAxis)
                 || string.IsNullOrEmpty(ProjectManager.Instance.CurrentProject.Params.AllParas[ProjectManager.Instance.CurrentProject.CurrentAxis].FileVersion))
            {
                // 获取Json文件 先判断轴电机型码
                using (var stream = ServoProject.FileCheck(data.ServoSerialNum, data.ServoSerialNo, data.SevroSerial, data.FileVersion).Open())
                {
                    parameter.ReadAllParaXml(stream);
                }
            }
            else
            {
                // 说明切换过程中途修改了维护用户参数更新了参数
                ServoAxis axis = ProjectManager.Instance.CurrentProject.CurrentAxis;
                parameter = ProjectManager.Instance.CurrentProject.Params.AllParas[axis];
            }

            return parameter;
        }

        /// <summary>
        /// Equal values pass, and so does a first argument of 0 against any second value. Apart
        /// from that, 52 and 57 count as one group, and so do 54 and 59. Example: (57, 52) is true,
        /// (0, 54) is true, and (54, 0) is false.
        /// </summary>
        internal static bool IsSameSerialNum(int servoSerialNum, int lastSerialNum)
        {
            if (lastSerialNum == servoSerialNum || servoSerialNum == 0)
                return true;

            if ((lastSerialNum == 57 || lastSerialNum == 52) && (servoSerialNum == 57 || servoSerialNum == 52))
                return true;

            return (lastSerialNum == 54 || lastSerialNum == 59) && (servoSerialNum == 54 || servoSerialNum == 59);
        }

        /// <summary>
        /// Two empty values match, but one empty value never matches. When both contain "DS5L" (or
        /// both contain "DS5C"), a following "1" is removed before the exact comparison, so
        /// "DS5L1-X" matches "DS5L-X".
        /// </summary>
        internal static bool IsSameSerialType(string serialone, string serialtwo)
        {
            var first = serialone;
            var second = serialtwo;

            if (string.IsNullOrEmpty(first) && string.IsNullOrEmpty(second))
                return true;

            if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second))
                return false;

            if (serialone.Contains("DS5L") && serialtwo.Contains("DS5L"))
            {
                first = serialone.Replace("DS5L1", "DS5L");
                second = serialtwo.Replace("DS5L1", "DS5L");
            }

            // This block starts from the original strings again, so when both blocks apply, its
            // result replaces the DS5L one.
            if (serialone.Contains("DS5C") && serialtwo.Contains("DS5C"))
            {
                first = serialone.Replace("DS5C1", "DS5C");
                second = serialtwo.Replace("DS5C1", "DS5C");
            }

            return first.Equals(second);
        }

        /// <summary>
        /// 比较结果。
        /// </summary>
        public static List<DifParaData> Comparison_Parameter(string servoSerial, List<ServoParaVal> rawdata,
            List<ServoParaVal> comdata, AllParameter totaldata)
        {
            // 比较
            var difvals = Comparison(rawdata, totaldata, comdata);

            // 返回
            if (difvals.Count > 0)
            {
                return difvals;
            }
            else
            {
                // Only when there are no differences does the user see a message, and null is
                // returned.
                Message.Show(LanguageManager.Instance.GetResoucesString("两者参数相同！"));
            }

            return null;
        }

        /// <summary>
        /// Walks the origin list in order and skips serial numbers that the description does not
        /// know. Parameters present only on the compare side are never reported. Values are
        /// compared as the text from ParamReader.ReadStringVal.
        /// </summary>
        private static List<DifParaData> Comparison(IEnumerable<ServoParaVal> rawdata, AllParameter totaldata, List<ServoParaVal> comdata)
        {
            var difparalist = new List<DifParaData>();

            foreach (var item in rawdata)
            {
                var youpara = totaldata.FindParam(item.SerialNumber);
                if (youpara == null)
                    continue;

                var zuopara = comdata.FirstOrDefault(x => x.SerialNumber == item.SerialNumber);
                // A parameter missing on the compare side is listed with compare value "0" and
                // axis "Axis-1".
                if (zuopara == null)
                {
                    difparalist.Add(new DifParaData(item.SerialNumber, youpara.Name, 
                        ParamReader.ReadStringVal(item), 
                        $"Axis-{item.AxisNum + 1}",
                        "0", "Axis-1", youpara.IsReadOnly, youpara.ChangeState));
                    continue;
                }

                var sss = ParamReader.ReadStringVal(item);
                var ddd = ParamReader.ReadStringVal(zuopara);

                // Exact string comparison, so "10" and "10.0" count as different.
                if (!sss.Equals(ddd))
                {
                    difparalist.Add(new DifParaData(item.SerialNumber, youpara.Name
                        , sss, $"Axis-{item.AxisNum + 1}",
                        ddd, $"Axis-{zuopara.AxisNum + 1}",
                        youpara.IsReadOnly, youpara.ChangeState));
                }
            }

            return difparalist;
        }

        /// <summary>
        /// Returns true only when both arrays have the same length and at least one position
        /// differs. Null arrays, different lengths and equal contents all give false.
        /// </summary>
        static bool CompareParam(short[] val1, short[] val2)
        {
            if (val1 == null || val2 == null) return false;
            if (val1.Length != val2.Length) return false;

            for (int i = 0; i < val1.Length; i++)
            {
                if (val1[i] != val2[i])
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
