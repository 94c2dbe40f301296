/*
 * Drives a motor parameter setup screen. It loads parameter definitions from a packaged XML file
 * when offline, or from the project while it is running, and arranges them into bindable pages:
 * motor data, encoder settings, a DDR-only resolution row and a derived page of current limits.
 * The constructor fills every page and reads live values for the display rows when online. It then
 * selects the encoder type last, and that property's setter rebuilds the encoder page, so the
 * cached item lists must already exist. GetAllParams gathers the edited items into one list for
 * saving. UpdatePage3, ReadAllPage3 and GeneratePage3 fill the derived page, and WritePage3 checks
 * it and writes it to the device in a fixed order.
 */
namespace Servo.ViewModel.ParamConfig
{
    using CommunityToolkit.Mvvm.Input;

    using Servo.BaseTool;
    using Servo.BaseTool.Events;
    using Servo.BaseTool.Tools;
    using Servo.Project;
    using Servo.Project.Utility;

    using ServoView;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    public class NewMotorMainViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Shared by all instances and filled once from the packaged config file. Offline lookups
        /// return these same objects, so values set on them while offline are seen by later
        /// instances too.
        /// </summary>
        static protected List<RealParaItem> _allParams = new List<RealParaItem>();

        /// <summary>
        /// Serial numbers for the motor data page: PA-43 to PA-56 without PA-55, filled in the
        /// constructor.
        /// </summary>
        protected List<string> _params1 = new List<string>();
        /// <summary>
        /// Serial numbers whose items are shown on the encoder page for encoder type 1.
        /// </summary>
        protected List<string> _params2 = new List<string>();

        /// <summary>
        /// Serial numbers whose items are shown on the encoder page for encoder type 3.
        /// </summary>
        protected List<string> _paramsBissc = new List<string>();
        /// <summary>
        /// Replaced by the findItem result for PA-55 in the constructor. It is added ahead of the
        /// type-specific rows when the encoder type is nonzero; the setter skips it on DDR
        /// projects.
        /// </summary>
        protected RealParaItem _pa55 = new RealParaItem();
        /// <summary>
        /// Resolved items for _params2, appended once in the constructor and never cleared.
        /// </summary>
        protected List<RealParaItem> _paramsItems2 { get; set; } = new List<RealParaItem>();
        protected List<RealParaItem> _paramsBssic { get; set; } = new List<RealParaItem>();

        /// <summary>
        /// Backing field for EncoderItem; its Value is the encoder type code.
        /// </summary>
        protected ItemStruct? _item;

        /// <summary>
        /// Holds PA-01.0. Its numeric value picks the initial EncoderItem, and GetRealItem writes
        /// the selected code back into it.
        /// </summary>
        public RealParaItem EncoderRealItem = new RealParaItem();

        public int MotorIndex;
        #endregion

        #region Propertys

        /// <summary>
        /// Motor data rows. Row 0 is a name row with no parameter behind it, which GetAllParams
        /// drops.
        /// </summary>
        public ObservableCollection<ShowMotorInfo> ParametersPage1 { get; set; } = new ObservableCollection<ShowMotorInfo>();

        public ObservableCollection<ShowMotorInfo> ParametersPage2 { get; set; } = new ObservableCollection<ShowMotorInfo>();
        /// <summary>
        /// Holds at most one row, the 32-bit encoder resolution entry used only on DDR projects.
        /// </summary>
        public ObservableCollection<ShowMotorInfo> ParametersPageDDR { get; set; } = new ObservableCollection<ShowMotorInfo>();

        /// <summary>
        /// Derived current-limit rows, rebuilt by UpdatePage3 or ReadAllPage3; WritePage3 indexes
        /// them by position.
        /// </summary>
        public ObservableCollection<ShowMotorInfo> ParametersPage3 { get; set; } = new ObservableCollection<ShowMotorInfo>();

        /// <summary>
        /// Encoder type choices: codes 0 to 3 always, plus 4, 8, 9 and 10 on DDR projects.
        /// </summary>
        public ObservableCollection<ItemStruct> EncoderTypes { get; set; } = new ObservableCollection<ItemStruct>();

        /// <summary>
        /// Rows for whichever of PA-05 to PA-09 exist, followed by PA-02.2.
        /// </summary>
        public ObservableCollection<ShowMotorInfo> ShowPA05To10 { get; set; } = new ObservableCollection<ShowMotorInfo>();

        public ItemStruct? EncoderItem
        {
            get => _item;
            set {
                if (_item != value)
                {
                    _item = value;
                    RaisePropertyChanged("EncoderItem");
                    // The encoder page is rebuilt from scratch on each change, so rows never pile
                    // up across selections.
                    ParametersPage2.Clear();
                    // A null code leaves the encoder page empty and the DDR page untouched.
                    if (_item.Value == null)
                        return;
                    // Outside DDR projects, any nonzero type gets the PA-55 row first. Types 1 and
                    // 3 then add their own rows below it; other codes add nothing more.
                    if ((int)_item.Value != 0 && !ProjectManager.Instance.CurrentProject.IsDDR)
                    {
                        this.ParametersPage2.Add(new ShowMotorInfo(this._pa55, false));
                    }
                    if (_item.Value != null && (int)_item.Value == 3)
                    {
                        this._paramsBssic.ForEach(x =>
                        {
                            this.ParametersPage2.Add(new ShowMotorInfo(x, false));
                        });
                    }
                    else if (_item.Value != null && (int)_item.Value == 1)
                    {
                        this._paramsItems2.ForEach(x =>
                        {
                            this.ParametersPage2.Add(new ShowMotorInfo(x, false));
                        });
                    }
                    // Type 0 or below clears the DDR resolution row. On DDR projects any positive
                    // type makes sure the row exists and sets a fixed resolution.
                    if((int)_item.Value <= 0)
                        ParametersPageDDR.Clear();
                    else if (ProjectManager.Instance.CurrentProject?.IsDDR ?? false)
                    {
                        // The constructor already adds this row on DDR projects, so it is
                        // recreated here only after a type-0 selection cleared it.
                        if(ParametersPageDDR.Count == 0)
                        {
                            var page3Item = new RealParaItem() { Name = "编码器分辨率", SerialNumber = "PA-55～PA-56", Unit = "Pulse/Rev", BitLength = 32, Min = 0, Max = 0xFFFFFFFF, ModbusAddress = 2615, IsHex = false };
                            // Starts the two-register value at zero before the type-specific value
                            // below replaces it.
                            page3Item.SetShowValue(new short[2], true);
                            ParametersPageDDR.Add(new ShowMotorInfo(page3Item, false));
                            RaisePropertyChanged("ParametersPageDDR");
                        }

                        // Type 4 shows 2^17 = 131072 and type 9 shows 2^23 = 8388608. Types 8 and
                        // 10 and any other positive code show 0.
                        if ((int)EncoderItem!.Value == 4)
                            ParametersPageDDR.First().ShowValue = Math.Pow(2,17).ToString();
                        else if ((int)EncoderItem!.Value == 9)
                            ParametersPageDDR.First().ShowValue = Math.Pow(2, 23).ToString();
                        else
                            ParametersPageDDR.First().ShowValue = "0";
                    }
                    // Raised even when no rows were added, so the view also refreshes after the
                    // Clear above.
                    RaisePropertyChanged("ParametersPage2");
                }
            }
        }

        /// <summary>
        /// A new RelayCommand is created on every read of the property.
        /// </summary>
        public ICommand WritePage3Command { get => new RelayCommand(WritePage3WithTip); }
        public ICommand GeneratePage3Command { get => new RelayCommand(GeneratePage3); }
        #endregion
        /// <summary>
        /// Order matters here: _paramsItems2, _paramsBssic and _pa55 are resolved before
        /// EncoderItem is assigned at the end, because that assignment runs the setter that copies
        /// them into ParametersPage2.
        /// </summary>
        public NewMotorMainViewModel()
        {
            // Loads the packaged definitions only while the shared list is empty. A missing or
            // zero-length zip entry leaves it empty, and offline lookups then return null.
            if (_allParams?.Count == 0)
            {
                var entry = ServoProject.ParaLibZip.GetEntry(ConstValue.AddLineMotorConfigFile);
                if (entry is not null && entry.Length > 0)
                {
                    using (var stream = entry.Open())
                    {
                        _allParams = XmlHelper.LoadXml<List<RealParaItemSave>>(stream).Select(x => x.Convert()).ToList();
                    }
                }
            }

            _params1.Clear();
            // Yields 13 serial numbers, PA-43 to PA-56 with PA-55 skipped; the format pads each
            // number to two digits.
            for (int i = 43; i <= 56; i++)
            {
                if (i != 55)
                    _params1.Add($"PA-{i:00}");

            }
            _params2.Clear();
            _params2.Add("PA-02.1");
            _params2.Add("PA-04");

            _paramsBissc.Clear();
            _paramsBissc.Add("P7-22");
            _paramsBissc.Add("P7-25");
            _paramsBissc.Add("P7-26");
            _paramsBissc.Add("P7-27");

            EncoderTypes.Clear();
            // Looked up now so its numeric value can pick the initial encoder type at the end of
            // the constructor.
            EncoderRealItem = findItem("PA-01.0");
            EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("未配置编码器类型"), 0));
            EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器"), 1));
            EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器+HALL"), 2));
            EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("BISS-C编码器"), 3));
            //DDR 新的编码器类型
            if (ProjectManager.Instance.CurrentProject?.IsDDR ?? false)
            {
                EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川17位编码器"), 4));
                EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 19位编码器"), 8));
                EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川23位编码器"), 9));
                EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 23位编码器"), 10));
            }
            RaisePropertyChanged("EncoderTypes");

            // Collects the serial numbers whose current values are fetched when the project is
            // running; a search by serial number keeps duplicates out.
            List<ServoParaVal> spvList = new List<ServoParaVal>();
            _params2.ForEach(p =>
            {
                if (spvList.FirstOrDefault(x => x.SerialNumber == p) == null)
                    spvList.Add(new ServoParaVal(p));
            });

            _paramsBissc.ForEach(p =>
            {
                if (spvList.FirstOrDefault(x => x.SerialNumber == p) == null)
                    spvList.Add(new ServoParaVal(p));
            });

            // PA-55 is fetched only outside DDR projects, matching the setter, which shows it only
            // there.
            if (ProjectManager.Instance.CurrentProject?.IsDDR != true )
                spvList.Add(new ServoParaVal("PA-55"));

            ShowPA05To10.Clear();
            // Covers PA-05 through PA-09. Missing items are skipped, and each one found is also
            // queued for fetching.
            for (int i = 5;  i <= 9; i++)
            {
                var paItem = findItem("PA-" + i.ToString("00"));
                if(paItem != null)
                {
                    var page2Item = new ShowMotorInfo(paItem, false);
                    ShowPA05To10.Add(page2Item);
                    if (spvList.FirstOrDefault(x => x.SerialNumber == paItem.SerialNumber) == null)
                        spvList.Add(new ServoParaVal(paItem.SerialNumber));
                }
            }

            spvList.Add(new ServoParaVal("PA-60"));
            spvList.Add(new ServoParaVal("PA-62"));

            // Appended after the PA rows, so PA-02.2 is always the last display row.
            var shft = findItem("PA-02.2");
            ShowPA05To10.Add(new ShowMotorInfo(shft, false));
            RaisePropertyChanged("ShowPA05To10");

            // Only while running: each fetched value is written into the item with the same serial
            // number as its shown value.
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                ProjectManager.Instance.CurrentProject.GetFormVals(spvList).ForEach(x =>
                {
                    var t = findItem(x.SerialNumber);
                    if(t is not null)
                        t.SetShowValue(x.ShortsValue, false);
                });
            }

            ParametersPage1.Clear();
            // Name row with no parameter item; this is why GetAllParams removes index 0.
            ParametersPage1.Add(new ShowMotorInfo(null, false) { Name = "电机名称", Unit = string.Empty });
            _params1.ForEach(x =>
            {
                var item = findItem(x);
                if (item != null)
                {
                    // DDR projects leave PA-56 out of the motor page.
                    if (!(ProjectManager.Instance.CurrentProject?.IsDDR ?? false) || item.SerialNumber != "PA-56")
                        this.ParametersPage1.Add(new ShowMotorInfo(item, true));
                }
            });
            // Index 1 is the first parameter row found, normally PA-43. Its unit is cleared and it
            // shows 1, and it is editable only on DDR projects.
            if (ParametersPage1.Count > 1)
            {
                if (ProjectManager.Instance.CurrentProject?.IsDDR ?? false)
                {
                    ParametersPage1[1].Unit = string.Empty;
                    ParametersPage1[1].ShowValue = "1";
                    ParametersPage1[1].IsReadOnly = false;
                    foreach(var p in ParametersPage1)
                    {
                        // On DDR projects, any unit containing mm/s, matched case-insensitively,
                        // becomes RPM.
                        if(p.Unit.IndexOf("mm/s",StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            p.Unit = "RPM";
                        }
                        if(p.RealPara?.SerialNumber == "PA-52")
                        {
                            // PA-52 is renamed and gets a unit chosen by PA-00.0. A value of 2
                            // gives kg.m2; anything else, including a missing value read as 0,
                            // gives 10^-5kg.m2.
                            var pa = ProjectManager.Instance.CurrentProject?.GetFormVal("PA-00.0")?.Value??0;
                            p.Name = "转动惯量";
                            if(pa == 2)
                            {
                                p.Unit = "kg.m2";
                            }
                            else
                            {
                                p.Unit = "10^-5kg.m2";
                            }
                        }
                    }
                }
                else
                {
                    ParametersPage1[1].Unit = string.Empty;
                    ParametersPage1[1].ShowValue = "1";
                    ParametersPage1[1].IsReadOnly = true;
                }
            }

            // These lists are only appended to, so each instance fills them exactly once here.
            _params2.ForEach(x =>
            {
                var item = findItem(x);
                if (item != null)
                {
                    _paramsItems2.Add(item);
                }
            });
            _paramsBissc.ForEach(x =>
            {
                var item = findItem(x);
                if (item != null)
                {
                    _paramsBssic.Add(item);
                }

            });

            // Must be set before EncoderItem is assigned below, because the setter adds this item
            // to the encoder page.
            _pa55 = findItem("PA-55");
            ParametersPage2.Clear();
            RaisePropertyChanged("ParametersPage1");
            RaisePropertyChanged("ParametersPage2");

            // Creating the DDR row here means the setter's empty check finds it and only updates
            // its value.
            if (ProjectManager.Instance.CurrentProject?.IsDDR ?? false)
            {
                // A 32-bit item at Modbus address 2615, starting from zero; the encoder selection
                // below sets its shown value.
                var resolutionItem = new RealParaItem() { Name = "编码器分辨率", SerialNumber = "PA-55～PA-56", Unit = "Pulse/Rev", BitLength = 32, Min = 0, Max = 0xFFFFFFFF, ModbusAddress = 2615, IsHex = false };
                resolutionItem.SetShowValue(new short[2], true);
                ParametersPageDDR.Add(new ShowMotorInfo(resolutionItem, false));
            }
            RaisePropertyChanged("ParametersPageDDR");

            var pa04 = findItem("PA-04");
            if (pa04 is not null)
                pa04.SetShowValue(new short[] { 100 }, false);

            // Picks the type whose code equals the stored numeric value, falling back to the first
            // entry (code 0) when none matches. Assigning the property runs the setter and fills
            // the encoder pages.
            if (EncoderRealItem is not null && EncoderTypes.Count > 0)
            {
                double encoderVal = EncoderRealItem.GetNumicValue();
                EncoderItem = EncoderTypes.FirstOrDefault(x => (int)x.Value == encoderVal) ?? EncoderTypes.First();
            }

            // Removing before adding keeps at most one subscription of this instance's handler;
            // Dispose removes it again.
            ServoEvents.ParamsModified -= UpdateParams;
            ServoEvents.ParamsModified += UpdateParams;
        }

        private void UpdateParams(object sender, ListEventArgs e)
        {
            
        }

        /// <summary>
        /// Copies the selected type code into the encoder item as a one-register value and returns
        /// the item. EncoderItem and its Value must be set, because the code is parsed from its
        /// text form.
        /// </summary>
        public RealParaItem? GetRealItem()
        {
            if(EncoderRealItem is not null)
                EncoderRealItem.SetShowValue(new short[] { short.Parse(_item!.Value!.ToString()!) }, true);

            return EncoderRealItem;
        }

        /// <summary>
        /// Offline, returns the first match from the shared packaged list, or null. Online, asks
        /// the running project for the item by serial number.
        /// </summary>
        private RealParaItem? findItem(string s)
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return _allParams.FirstOrDefault(x => x.SerialNumber == s);
            }
            else
            {
                return ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(s);
            }
        }

        /// <summary>
        /// Builds the flat list of items to save, in this order: motor rows, the encoder type item,
        /// PA-55 and the rows for type val, the DDR resolution row, the display rows, then P0-69.1
        /// when found. It also rebuilds ParametersPage2 for val, but adds PA-55 for any nonzero val
        /// without the setter's DDR check. For example, val 3 on a non-DDR project yields motor
        /// rows, the encoder item, PA-55, the four P7 items, the display rows and P0-69.1.
        /// </summary>
        public List<RealParaItem> GetAllParams(int val)
        {
            List<RealParaItem> items = new List<RealParaItem>();
            items.AddRange(ParametersPage1.Select(x => x.RealPara).ToList());
            // Drops the name row, whose parameter is null.
            items.RemoveAt(0);
            if (EncoderRealItem is not null)
            {
                // The choice list is rebuilt on every call, so the saved item carries the same
                // codes as EncoderTypes for this project.
                EncoderRealItem.Items.Clear();
                EncoderRealItem.Items = new List<ItemStruct>();
                EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("未配置编码器类型"), 0));
                EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器"), 1));
                EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器+HALL"), 2));
                EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("BISS-C编码器"), 3));
                if (ProjectManager.Instance.CurrentProject?.IsDDR ?? false)
                {
                    EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川17位编码器"), 4));
                    EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 19位编码器"), 8));
                    EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川23位编码器"), 9));
                    EncoderRealItem.Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 23位编码器"), 10));
                }

                items.Add(EncoderRealItem);
            }
            this.ParametersPage2.Clear();
            if (val != 0)
            {
                items.Add(_pa55);
                this.ParametersPage2.Add(new ShowMotorInfo(_pa55, false));
            }
            if (val == 3)
            {
                items.AddRange(_paramsBssic);
                this._paramsBssic.ForEach(x =>
                {
                    this.ParametersPage2.Add(new ShowMotorInfo(x, false));
                });
            }
            else if (val == 1)
            {
                items.AddRange(_paramsItems2);
                this._paramsItems2.ForEach(x =>
                {
                    this.ParametersPage2.Add(new ShowMotorInfo(x, false));
                });
            }

            // Present only on DDR projects; added after the encoder rows.
            var item = this.ParametersPageDDR.FirstOrDefault()?.RealPara;
            if (item is not null)
                items.Add(item);

            items.AddRange(ShowPA05To10.Select(x => x.RealPara).ToList());

            var smoothFactor = findItem("P0-69.1");
            if(smoothFactor != null) items.Add(smoothFactor);
            return items;
        }

        /// <summary>
        /// Rebuilds the derived page from the PA-46 (rated) and PA-47 (peak) rows of
        /// ParametersPage1, so both must be present there. For example, rated 100 and peak 300 give
        /// PA-58 = 115, PA-59 = 200 and PA-61 = 300. Rows are added as PA-58, PA-59, PA-60, PA-61,
        /// PA-62, P0-69.1, each only when found, and WritePage3 indexes by that order.
        /// </summary>
        public void UpdatePage3()
        {
            ParametersPage3.Clear();

            double currentRaed = ParametersPage1.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-46").RealPara.GetNumicValue();
            double peakcurrentRaed = ParametersPage1.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-47").RealPara.GetNumicValue();

            // Cast to int before the shared generator recomputes the same rows, so fractional
            // inputs are truncated there.
            List<ServoParaVal> readItems = new List<ServoParaVal>() { new ServoParaVal("PA-46", (int)currentRaed), new ServoParaVal("PA-47", (int)peakcurrentRaed) };

            var currentItem = findItem("PA-58");
            if (currentItem is not null)
            {
                // F0 rounds: for 105 it shows 121 here, but the generator call at the end resets
                // it to 120 by truncation.
                currentItem.ShowValue = (currentRaed * 1.15).ToString("F0");
                ParametersPage3.Add(new ShowMotorInfo(currentItem, false)
                {
                    Desc = LanguageManager.Instance.GetResoucesString("建议设置为额定电流的115%")
                });
            }


            currentItem = findItem("PA-59");
            if (currentItem is not null)
            {
                currentItem.ShowValue = ((int)((currentRaed + peakcurrentRaed) / 2)).ToString();
                ParametersPage3.Add(new ShowMotorInfo(currentItem, false)
                {
                    Desc = LanguageManager.Instance.GetResoucesString("建议设置为额定电流的2倍")
                });
            }

            // When running, PA-60 and PA-62 are read from the device first so their rows show
            // current values.
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                List<ServoParaVal> spvList = new List<ServoParaVal>();
                spvList.Add(new ServoParaVal("PA-60"));
                spvList.Add(new ServoParaVal("PA-62"));
                ProjectManager.Instance.CurrentProject.ReadParams(spvList).ForEach(x =>
                {
                    var t = findItem(x.SerialNumber);
                    if (t is not null)
                        t.SetShowValue(x.ShortsValue, false);
                });
            }

            var page3Item = findItem("PA-60");
            if (page3Item is not null)
                ParametersPage3.Add(new ShowMotorInfo(page3Item, false));


            var page3Item2 = findItem("PA-61");
            if (page3Item2 is not null)
            {
                page3Item2.ShowValue = peakcurrentRaed.ToString();
                ParametersPage3.Add(new ShowMotorInfo(page3Item2, false)
                {
                    Desc = LanguageManager.Instance.GetResoucesString("建议设置为最大电流")
                });
            }

            var page3Item3 = findItem("PA-62");
            if (page3Item3 is not null)
                ParametersPage3.Add(new ShowMotorInfo(page3Item3, false));

            var smoothFactor = findItem("P0-69.1");
            if (smoothFactor is not null)
                ParametersPage3.Add(new ShowMotorInfo(smoothFactor, false));
            // Recomputes PA-58, PA-59, PA-61 and possibly PA-60 from the same two values.
            InternalGeneratePage3(readItems);
            RaisePropertyChanged("ParametersPage3");
        }

        /// <summary>
        /// Online only: replaces the derived page with the device's stored values for the six
        /// items, without computing anything.
        /// </summary>
        public void ReadAllPage3()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                return;

            ParametersPage3.Clear();

            List<ServoParaVal> readItems = new List<ServoParaVal>();
            readItems.Add(new ServoParaVal("PA-58"));
            readItems.Add(new ServoParaVal("PA-59"));
            readItems.Add(new ServoParaVal("PA-60"));
            readItems.Add(new ServoParaVal("PA-61"));
            readItems.Add(new ServoParaVal("PA-62"));
            readItems.Add(new ServoParaVal("P0-69.1"));

            ProjectManager.Instance.CurrentProject.ReadParams(readItems).ForEach(x => {
                var item = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(x.SerialNumber);
                if(item != null)
                    ParametersPage3.Add(new ShowMotorInfo(item, false));
            });

            // Descriptions attach by position, so they reach PA-58, PA-59 and PA-61 only when
            // every item is returned and loaded in request order.
            if (ParametersPage3.Count > 0)
            {
                ParametersPage3[0].Desc = LanguageManager.Instance.GetResoucesString("建议设置为额定电流的115%");
            }

            if (ParametersPage3.Count > 1)
            {
                ParametersPage3[1].Desc = LanguageManager.Instance.GetResoucesString("建议设置为额定电流的2倍");
            }

            if (ParametersPage3.Count > 3)
            {
                ParametersPage3[3].Desc = LanguageManager.Instance.GetResoucesString("建议设置为最大电流");
            }
            
            RaisePropertyChanged("ParametersPage3");
        }

        /// <summary>
        /// Command handler: offline it only shows a message; online it shows the success message
        /// only when WritePage3 returns true.
        /// </summary>
        void WritePage3WithTip()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            if (!WritePage3())
                return;

            CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
        }
        /// <summary>
        /// Validates the derived page and, when running, writes it to the device one item at a
        /// time. It returns false after showing a message when a check fails. Offline it returns
        /// true after the check without writing anything.
        /// </summary>
        public bool WritePage3()
        {
            List<RealParaItem?> items = ParametersPage3.Select(x => x.RealPara).ToList();
            List<double> list = items.Select(x => x.GetNumicValue()).ToList();
            // With four or fewer rows no check runs; the write below needs the five PA rows.
            if(list.Count > 4)
            {
                // Indexes follow the PA-58, PA-59, PA-60, PA-61, PA-62 row order built by
                // UpdatePage3 or ReadAllPage3; they must hold PA-58 < PA-59 < PA-61 and PA-60 >
                // PA-62.
                if(list[3] <= list[1] || list[1] <= list[0] || list[2] <= list[4])
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("参数设置不合理，请重新输入"));
                    return false;
                }
            }
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return true;
            }
            // The writes below index up to items[4], so fewer than five rows are rejected.
            if (items.Count < 5)
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("参数设置不合理，请重新输入"));
                return false;
            }

            // Reads five values starting at 2618. The sign of the expression below, computed in
            // 64-bit arithmetic, decides whether PA-61 (items[3]) or PA-59 (items[1]) is written
            // first. Example: values 10, 5 and 3 at positions 1, 2 and 4 with PA-61 = 12 give 500
            // − 432 = 68 > 0, so PA-61 goes first.
            var ps =  ProjectManager.Instance.CurrentProject.ReadVals(2618, 5);
            var p = items[3].GetNumicValue();
            if((long)ps[1] * ps[1] * ps[2] - (long)p * p * ps[4] > 0)
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(items[3]);
                ProjectManager.Instance.CurrentProject.WriteSingle(items[1]);
            }
            else
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(items[1]);
                ProjectManager.Instance.CurrentProject.WriteSingle(items[3]);
            }
            // PA-58, PA-60 and PA-62 follow in that order, whichever branch ran.
            ProjectManager.Instance.CurrentProject.WriteSingle(items[0]);
            ProjectManager.Instance.CurrentProject.WriteSingle(items[2]);
            ProjectManager.Instance.CurrentProject.WriteSingle(items[4]);

            if (items.Count > 5)
                ProjectManager.Instance.CurrentProject.WriteSingle(items[5]); //smooth factor 
            return true;
        }

        /// <summary>
        /// Online only: reads PA-46 and PA-47 from the device and recomputes the rows already on
        /// the derived page; it adds no rows.
        /// </summary>
        private void GeneratePage3()
        {

            if (ProjectManager.Instance.CurrentProject?.IsRunning!=true)
                return;

            var readItems = new List<ServoParaVal>() { new ServoParaVal("PA-46"), new ServoParaVal("PA-47") };
            readItems = ProjectManager.Instance.CurrentProject.ReadParams(readItems);


            InternalGeneratePage3(readItems);

        }

        /// <summary>
        /// Expects readItems[0] to hold the rated value and readItems[1] the peak value, and
        /// updates only rows already present on ParametersPage3.
        /// </summary>
        private void InternalGeneratePage3(List<ServoParaVal> readItems)
        {
            var currentItem = this.ParametersPage3.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-58");
            if (currentItem is not null)
                currentItem.ShowValue = ((int)(readItems[0].Value * 1.15)).ToString();

            currentItem = this.ParametersPage3.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-59");
            // PA-59 is the mean of rated and peak, for example (100 + 300) / 2 = 200.
            if (currentItem is not null)
                currentItem.ShowValue = ((readItems[0].Value + readItems[1].Value) / 2).ToString();

            currentItem = this.ParametersPage3.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-61");
            if (currentItem is not null)
                currentItem.ShowValue = readItems[1].Value.ToString();
            var page3Item3 = this.ParametersPage3.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-62");
            var page3Item = this.ParametersPage3.FirstOrDefault(x => x.RealPara?.SerialNumber == "PA-60");
            // When mean² × PA-60 − peak² × PA-62 is not positive, PA-60 is raised to (peak² ×
            // PA-62 + 4101300000) / mean², truncated. With rated 100, peak 300, PA-62 = 10 and
            // PA-60 = 50: 2000000 − 900000 is positive, so nothing changes. With PA-60 = 20:
            // 800000 − 900000 < 0, so PA-60 becomes (900000 + 4101300000) / 40000 = 102555.
            if (page3Item != null && page3Item3 != null)
            {
                if (Math.Pow((readItems[0].Value + readItems[1].Value) / 2, 2) * page3Item.RealPara.GetNumicValue() - Math.Pow(readItems[1].Value, 2) * page3Item3.RealPara.GetNumicValue() <= 0)
                {
                    var r = (Math.Pow(readItems[1].Value, 2) * page3Item3.RealPara.GetNumicValue() + 4101300000.0) / Math.Pow(((readItems[0].Value + readItems[1].Value) / 2), 2);
                    page3Item.ShowValue = ((int)r).ToString();
                }
            }

        }

        /// <summary>
        /// Removes the ParamsModified subscription added in the constructor.
        /// </summary>
        public void Dispose()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }
    }
}
