/*
 * Backs the parameter list screen and the single-register read/write panel, and handles the
 * actions that go with them. A tree node's parameter numbers, or a search text, are turned into
 * RealParaItem rows through the current project. Selecting a row sets the description text. Servo
 * events mark rows as changed or unchanged and refresh their display. The commands read all
 * parameters, open the compare-and-write dialog, restore factory settings, and open or save .svo
 * files. They also switch the user authority level through a login dialog. The bottom panel builds
 * a 16-bit register address from two inputs and reads or writes one value at that address in hex
 * or decimal.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Conn;
using Conn.Config;
using CustomView;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using Servo.ViewModel;
using Servo.ViewModel.Base;
using ServoView.View;
using ServoView.View.Controls;
using ServoView.View.ParamConfig;
using ServoView.ViewModel.Base;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Threading;

namespace ServoView.ViewModel.Controls
{
    /// <summary>
    /// 参数动作VM
    /// </summary>
    public class ParamViewModel : BaseViewModel
    {
        #region 单例
        /// <summary>
        /// Shared instance created when the type is first used; its constructor subscribes to the
        /// servo and language events.
        /// </summary>
        public static ParamViewModel Instance { get; set; } = new ParamViewModel();
        #endregion

        /// <summary>
        /// 数据状态修改委托
        /// </summary>
        public EventHandler<BoolEventArgs> ParamsChanged;

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        public ParamViewModel()
        {
            // Every subscription below lives as long as the instance, and none of them is removed.
            RaisePropertyChanged(nameof(Parameters));
            InitAuths();
            // A device change or a finished parameter load rebuilds the list from the last
            // selected tree node, or from a default "P1" node.
            ServoEvents.DeviceChanged += InternalInit;
            ServoEvents.ParamsLoaded += InternalInit;
            // IsEnabled follows whether the current project is running, and is false when there is
            // no project.
            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                IsEnabled = ProjectManager.Instance.CurrentProject?.IsRunning == true;
                RaisePropertyChanged(nameof(IsEnabled));
            };
            // A modified parameter is flagged Changed and its display is refreshed, marshalled to
            // the UI thread. Serial numbers that the project cannot resolve are skipped.
            ServoEvents.ParamsModified += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    if (e.Values != null && e.Values.Count > 0)
                    {
                        e.Values.ForEach(p =>
                        {
                            var vm = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(p);
                            if (vm != null)
                            {
                                vm.Changed = true;
                                var item = Parameters.FirstOrDefault(x => x.SerialNumber == p);
                                if (item != null)
                                {
                                    vm.UpdateShow();
                                }
                            }

                        });
                    }
                });
            };
            // The reverse of ParamsModified: listed parameters are flagged as unchanged again, for
            // example once their values have been written or read back.
            ServoEvents.ParamsChanged += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    if (e.Values != null && e.Values.Count > 0)
                    {
                        e.Values.ForEach(p =>
                        {
                            var vm = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(p);
                            if (vm != null)
                            {
                                vm.Changed = false;
                                var item = Parameters.FirstOrDefault(x => x.SerialNumber == p);
                                if (item != null)
                                {
                                    vm.UpdateShow();
                                }
                            }

                        });
                    }
                });
            };

            // A language switch rebuilds the list so resource strings are fetched again. It also
            // rebuilds the authority list, which reassigns AuthItem to the first entry.
            LanguageManager.Instance.LanguageChanged += (s, e) =>
            {
                InternalInit(null, null);
                InitAuths();
            };

        }
        #region 属性

        /// <summary>
        /// Backing field for AuthItem. The login callback writes it directly to revert the
        /// selection without running the setter again.
        /// </summary>
        private ItemStruct _selItem;
        /// <summary>
        /// 当前权限
        /// </summary>
        public ItemStruct AuthItem
        {
            get => _selItem;
            set
            {
                
                // Reassigning the same item does nothing, so neither the authority reset nor the
                // login dialog is triggered twice.
                if (_selItem == value)
                {
                    return;
                }
                _selItem = value;
                RaisePropertyChanged(nameof(AuthItem));
                // Items whose Value is not an int stop here after the change notification: the
                // authority is left as it is and the menus are not refreshed.
                if (_selItem?.Value is not int tmpid)
                {
                    return;
                }
                
                // Value 0 is the first entry that InitAuths builds, the normal user. It drops the
                // password flag and the authority level straight away.
                if (tmpid == 0)
                {
                    //关闭所有的已经解锁的菜单
                    ProjectManager.Instance.IsRightPassword = false;
                    ProjectManager.Instance.AuthorityLevel = AuthorityType.Normal;
                }
                else
                {
                    // 上位机-恢复出厂设置影响以太设备的连接 问题的解决
                    
                    // 开启多线程 => 对 登录页面WPF  显示出来, 这样 登录页面WPF的弹出不会影响  恢复出厂设置 的逻辑
                    Task.Run(() => {
                        // BeginInvoke queues the login dialog, so the setter returns and the menu
                        // refresh below runs before the dialog is even shown.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var login = new DeveloperLogin();

                            login.ShowDialogWithOwner();

                            // After the dialog closes, an authority still at Normal or below means
                            // the login did not succeed, so the selection falls back to the
                            // normal-user entry.
                            if (ProjectManager.Instance.AuthorityLevel <= AuthorityType.Normal)
                            {
                                // Writing the field instead of the property avoids re-entering the
                                // setter, which would reset the authority again and refresh menus
                                // a second time.
                                _selItem = AuthList.First(); //最后修改
                                RaisePropertyChanged(nameof(AuthItem));
                            }

                        }));
                    });

                }
                // The menus are refreshed right after a change to the normal user. For the other
                // entry, this runs before the queued login has set any new authority.
                ViewHelper.LeftMenu?.RefreshMenus();
            }
        }

        private int _selectedIndex;
        /// <summary>
        /// 列表选中索引
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
                // An index outside the list (for example -1 after Parameters.Clear) keeps the
                // previous Description, but the change is still announced.
                if (_selectedIndex >= 0 && _selectedIndex < Parameters.Count)
                {
                    if (!string.IsNullOrWhiteSpace(Parameters[_selectedIndex].Description))
                    {
                        // Newlines in the stored description become CRLF before it is looked up as
                        // a resource key and shown.
                        Description = LanguageManager.Instance.GetResoucesString(Parameters[_selectedIndex].Description.Replace("\n", "\r\n"));
                    }
                    else
                    {
                        Description = string.Empty;
                    }
                }
                RaisePropertyChanged(nameof(Description));
            }

        }

        /// <summary>
        /// 选中的数据列
        /// </summary>
        public string SelectedItem { get; set; }

        /// <summary>
        /// 属性描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Search字符串属性
        /// </summary>
        public string SearchText
        {
            get => _search;
            set
            {
                // Only a real change runs a search; ClearSearch resets the field directly, so
                // clearing does not rebuild the list.
                if (_search == value)
                {
                    return;
                }
                _search = value;
                Search(_search);
            }
        }

        /// <summary>
        /// Written by the PrjStatesChanged handler, which raises its notification.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 参数属性集合
        /// </summary>
        public ObservableCollection<RealParaItem> Parameters { get; set; } = new ObservableCollection<RealParaItem>();

        /// <summary>
        /// 权限集合
        /// </summary>
        public ObservableCollection<ItemStruct> AuthList { get; set; } = new ObservableCollection<ItemStruct>();
        #endregion

        #region 命令

        public ICommand ReadDataCommand => new BaseCommand(ReadData, () => true);

        public ICommand WriteDataCommand => new BaseCommand(WriteData, () => true);

        public ICommand RecoverCommand => new BaseCommand(Recover);
        public ICommand OpenCommand => new BaseCommand(Open);

        public ICommand SaveCommand => new BaseCommand(Save);
        public ICommand CompareCommand => new RelayCommand(Compare);

        #endregion

        #region Field

        /// <summary>
        /// Current search text; an empty value means the list shows a tree group instead.
        /// </summary>
        private string _search = string.Empty;

        /// <summary>
        /// Last tree node shown by InitList. An empty search and a device or parameter reload
        /// return to it.
        /// </summary>
        private TreeNode _lastNode;

        #endregion

        #region Method 命令功能

        /// <summary>
        /// An empty text restores the last group. Any other text replaces the rows with the
        /// project's matches, dropping null entries and entries without a serial number.
        /// </summary>
        public void Search(string txt)
        {
            if (string.IsNullOrEmpty(txt))
            {
                InitList(_lastNode);
            }
            else
            {
                // A search result is always reported as true, while InitList reports false for a
                // group made up only of "U" items.
                ParamsChanged?.Invoke(null, new BoolEventArgs(true));
                var items = ProjectManager.Instance.CurrentProject?.SearchParams(txt);
                Parameters.Clear();

                if (items != null && items.Count > 0)
                {
                    items.ForEach(p =>
                    {
                        if (p != null && !string.IsNullOrWhiteSpace(p.SerialNumber))
                        {
                            Parameters.Add(p);
                        }
                    });
                }
            }

            // The first row is selected so the description pane follows the new list; an empty
            // result leaves SelectedIndex unchanged.
            if (Parameters.Count > 0)
            {
                SelectedIndex = 0;
            }
            RaisePropertyChanged(nameof(Parameters));
        }

        private void InternalInit(object sender, EventArgs e)
        {
            // A default node is created only when no group has been shown yet. It has a header but
            // no parameter items of its own.
            _lastNode ??= new TreeNode
            {
                Header = "P1"
            };
            InitList(_lastNode);
        }

        /// <summary>
        /// 初始益化菜单
        /// </summary>
        private void InitAuths()
        {
            // The list is rebuilt rather than updated so the display names follow the current
            // language. Entry 0 is the normal user and entry 1 is the administrator.
            AuthList.Clear();
            AuthList.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("普通用户"), 0));
            AuthList.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("管理员"), 1));
            // Assigning the first entry goes through the AuthItem setter. When it is a different
            // item from the current one, its value 0 branch resets the authority to Normal.
            AuthItem = AuthList.First();
        }

        /// <summary>
        /// 参数列表读取
        /// </summary>
        private async void ReadData()
        {
            // Unwritten edits are detected before the device values would overwrite them in the
            // project.
            if (ProjectManager.Instance.CurrentProject?.CheckCurrentModified() == true)
            {
                var rst = Message.Show(Resources.HasModifiedData, Resources.WarnTip, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Yes opens the compare-and-write dialog instead of reading. A null result
                // cancels. No falls through and reads, discarding the local edits.
                if (rst == true)
                {
                    WriteData();
                    return;
                }
                if (rst == null)
                {
                    return;
                }
            }
            // The device read runs on a worker thread; the list rebuild after the await marshals
            // its collection changes back to the UI thread.
            await Task.Factory.StartNew((Action)(() =>
            {
                ProjectManager.Instance.CurrentProject?.ReadAllParams();
            }));
            InitList(_lastNode);
        }

        /// <summary>
        /// 参数列表写入
        /// </summary>
        private void WriteData()
        {
            // Writing goes through a modal compare dialog, which handles the write itself.
            new CompareWrite().ShowDialogWithOwner();
        }

        /// <summary>
        /// 载入属性组内容
        /// </summary>
        /// <param name="node"></param>
        public void InitList(TreeNode node)
        {
            // Stored before loading, so later searches, reloads and language changes return to
            // this node.
            _lastNode = node;
            var items = new List<string>();
            // Gathers the node's parameter numbers depth first: a node's own items come before
            // those of its children.
            LoadItems(node, ref items);
            var pams = ProjectManager.Instance.CurrentProject?.GetParamsByName(items, true);
            //如果没有Py-xx的相关属性，则根据F来选择
            if (pams?.Count == 0
                && items.Count == 1
                && int.TryParse(items[0], out var pnum))
            {
                // Example: a node whose only item is "3" finds no parameter named "3", so the
                // parameters for fit mode 3 are listed instead.
                pams = ProjectManager.Instance.CurrentProject?.GetParamsByFitMode(pnum);
            }
            // True when every collected number starts with "U"; an empty list also counts as true.
            var isUGroup = items.TrueForAll(x => x.StartsWith("U"));
            // Invoke is used because InitList is also called after awaits and from event handlers
            // that may not be on the UI thread.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                Parameters.Clear();
                if (pams != null && pams.Count > 0)
                {
                    pams.ForEach(p =>
                    {
                        if (p != null && !string.IsNullOrWhiteSpace(p.SerialNumber))
                        {
                            Parameters.Add(p);
                        }
                    });
                }
                if (Parameters.Count > 0)
                {
                    SelectedIndex = 0;
                }
                RaisePropertyChanged(nameof(Parameters));
                // Subscribers are told whether the shown group is editable: false for a group of
                // only "U" items, true otherwise.
                ParamsChanged?.Invoke(null, new BoolEventArgs(!isUGroup));
            });
        }

        /// <summary>
        /// 清除当前过滤
        /// </summary>
        public void ClearSearch()
        {
            // Clears the text without running Search; the list itself is rebuilt separately, for
            // example by InitList.
            _search = string.Empty;
            RaisePropertyChanged(nameof(SearchText));
        }

        /// <summary>
        /// 加载组内的属性
        /// </summary>
        /// <param name="node"></param>
        /// <param name="items"></param>
        private void LoadItems(TreeNode node, ref List<string> items)
        {
            // A null node adds nothing, which leaves the caller with an empty number list.
            if (node == null)
            {
                return;
            }
            if (node.Items?.Count > 0)
            {
                items.AddRange(node.Items);
            }
            if (node.Children?.Count > 0)
            {
                foreach (var child in node.Children)
                {
                    LoadItems(child, ref items);
                }
            }
        }

        /// <summary>
        /// The restore is refused while the drive is running. It asks for confirmation and suspends
        /// the project's check state around the device writes. Afterwards it rereads every
        /// parameter and rebuilds the list, whether or not the restore succeeded.
        /// </summary>
        private async void Recover()
        {
            if (ProjectManager.Instance.States.Current?.IsRun == true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭使能，再恢复出厂设置！"));
                return;
            }
            var dlgRst = Message.Show(LanguageManager.Instance.GetResoucesString("确定恢复出厂吗？"), "", MessageBoxButton.YesNo);
            if (dlgRst != true)
            {
                return;
            }
            // The check state is turned back on even when ServoRestore reports failure, because
            // ServoRestore catches its own exceptions.
            ProjectManager.Instance.SetCheckState(false);
            var restored = ServoRestore();
            ProjectManager.Instance.SetCheckState(true);
            Message.Show(LanguageManager.Instance.GetResoucesString(restored ? "恢复出厂设置成功！" : "恢复出厂设置失败！"));

            await Task.Factory.StartNew(() =>
            {
                ProjectManager.Instance.CurrentProject?.ReadAllParams();
            });
            InternalInit(null, null);
        }

        private bool ServoRestore()
        {
            // The communication parameters are taken from their default values so the drive's link
            // settings can be set to the defaults before the restore command is sent.
            var stationNo = ProjectManager.Instance.CurrentProject.GetParamInfo("P7-10").DefaultValue;
            var baudRate = ProjectManager.Instance.CurrentProject.GetParamInfo("P7-11.0～1").DefaultValue;
            var stopBit = ProjectManager.Instance.CurrentProject.GetParamInfo("P7-11.2").DefaultValue;
            var paritybit = ProjectManager.Instance.CurrentProject.GetParamInfo("P7-11.3").DefaultValue;

            // Parity, stop bits and baud rate share one register. Example: parity 2, stop bit 1,
            // baud index 3 give (2<<12)|(1<<8)|3 = 0x2103.
            var baudrateStation = (short)((paritybit << 12) | (stopBit << 8) | (baudRate));
            // Station address used for the restore command sent to the current axis.
            var ownId = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;

            //参数恢复
            var updateItems = new List<CompareWirteEntity>()
            {
                new()
                {
                    SerialNumber = "P7-10",
                    ModifiedValue = new []{ (short)stationNo },
                    ModbusAddress = 0x70A
                },
                new()
                {
                    SerialNumber = "P7-11.0～1",
                    ModifiedValue = new []{ baudrateStation },
                    ModbusAddress = 0x70B
                },
                new()
                {
                    SerialNumber = "P7-11.2",
                    ModifiedValue = new []{ baudrateStation },
                    ModbusAddress = 0x70B
                },
                new()
                {
                    SerialNumber = "P7-11.3",
                    ModifiedValue = new []{ baudrateStation },
                    ModbusAddress = 0x70B
                }
            };
            var restored = false;
            try
            {
                // The default link settings are written while still connected with the old
                // settings, before the connection is changed below.
                restored = ProjectManager.Instance.CurrentProject.WriteInfos(updateItems);

                #region 修改当前项目的配置
                // Only a serial-port connection is reconfigured; other connection types keep their
                // settings.
                if (ProjectManager.Instance.CurrentProject.ConnectionConfig is SerialPortConfig item)
                {
                    // The link is closed so it can be reopened with the defaults just written to
                    // the drive.
                    ProjectManager.Instance.DisConnectCurrent();
                    // The baud index is mapped to a rate through the ServoBaudRates table; an
                    // index not in the table falls back to 115200.
                    item.BaudRate = ConstValue.ServoBaudRates.ContainsKey(baudRate) ? ConstValue.ServoBaudRates[baudRate] : 115200;
                    item.UpdateStopBits(stopBit);
                    item.Parity = (Parity)paritybit;
                    item.StationNo.Clear();
                    item.StationNo.Add(stationNo);
                    
                    ProjectManager.Instance.Connect(ConnectType.SERIALPORT);
                    // A failed reconnect marks the whole restore as failed even if the parameter
                    // write succeeded.
                    if (ProjectManager.Instance?.CurrentProject?.ConnManager?.Connection?.IsConnected == true)
                    {
                        ProjectManager.Instance?.CurrentProject.GetDeviceInfo();
                    }
                    else
                    {
                        restored = false;
                    }
                    // The new serial settings are saved whether or not the reconnect worked.
                    item.WriteXml();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the write or reconnect is logged and counted as failure; the
                // restore command below is still attempted.
                LogHelper.Error(ex.Message);
                restored = false;
            }
            try
            {
                //恢复出厂设置
                ConstValue.RetryNum = 1;
                // For this single command, retries drop to one and the CRC check of the reply is
                // turned off.
                WordsHelper.IsCheckCrc = false;
                // Writes 0x01 to 0x2001 on the axis station, the restore request marked by the
                // comment above.
                ProjectManager.Instance.CurrentProject.WriteSingle(ownId, 0x2001, 0x01);
                // Waits one second after the request before the caller rereads the parameters.
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
                restored = false;
            }
            finally
            {
                // The CRC check and the retry count of 3 are put back even when the write throws,
                // because these settings are shared by all later communication.
                WordsHelper.IsCheckCrc = true;
                ConstValue.RetryNum = 3;
            }
            return restored;
        }

        private void Open()
        {
            // A project is created first so that a file can be opened when none is loaded.
            if (ProjectManager.Instance.CurrentProject == null)
            {
                ProjectManager.Instance.NewProject();
            }
            var ofd = new OpenFileDialog() { Filter = "SVO|*.svo" };

            if (ofd.ShowDialog() != true)
            {
                return;
            }
            // The chosen file path goes through SafePath before the project opens it.
            var path = ofd.FileName.SafePath();
            ProjectManager.Instance.CurrentProject.OpenFile(path);
        }
        private void Save()
        {
            // Passes the .svo filter on to the project's save routine; nothing happens without a
            // project.
            ProjectManager.Instance.CurrentProject?.SaveFile("SVO|*.svo");
        }
        private void Compare()
        {
            new ParamCompareWindow().ShowDialogWithOwner();
        }

        #endregion


        #region 数据监控-Input
        /// <summary>
        /// 输入属性栈是否显示
        /// </summary>
        public Visibility ShowInputStack
        {
            get => _showInput;
            set
            {
                _showInput = value;
                RaisePropertyChanged(nameof(ShowInputStack));
            }
        }

        /// <summary>
        /// - 后的输入位置
        /// </summary>
        public int InputCharIndex
        {
            get => _inputChar;
            set
            {
                _inputChar = value;
                RaisePropertyChanged(nameof(InputCharIndex));
            }
        }

        /// <summary>
        /// 当前输入的属性号
        /// </summary>
        public string InputFirst
        {
            get => _inputFirst;
            set
            {
                // The parameter group is read as a hex byte ("0" to "FF"). Invalid text shows a
                // message and re-raises the notification so the view shows the old value again.
                if (byte.TryParse(value, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out byte result) == false || result < 0)
                {
                    Message.Show("非有效数值");
                    RaisePropertyChanged(nameof(InputFirst));
                    return;
                }
                _inputFirst = value;
                RaisePropertyChanged(nameof(InputFirst));
            }
        }

        /// <summary>
        /// 当前输入的属性号
        /// </summary>
        public byte InputSecond
        {
            get => _inputSecond;
            set
            {
                _inputSecond = value;
                RaisePropertyChanged(nameof(InputSecond));
            }
        }

        /// <summary>
        /// 输入值
        /// </summary>
        public string InputValue
        {
            get => _inputValue;
            set
            {
                // Validation depends on the current display mode: hex text in hex mode, a decimal
                // int otherwise. A rejected value keeps the old one.
                if (_isHex && !WordsHelper.IsValidHexString(value))
                {
                    Message.Show("输入值非有效数值");
                    RaisePropertyChanged(nameof(InputValue));
                    return;
                }

                if (!_isHex && !int.TryParse(value, out int tmp))
                {
                    Message.Show("输入值非有效数值");
                    RaisePropertyChanged(nameof(InputValue));
                    return;
                }
                _inputValue = value;
                RaisePropertyChanged(nameof(InputValue));
            }
        }

        /// <summary>
        /// 属性是否是16进制
        /// </summary>
        public bool ValueShowHex
        {
            get => _isHex;
            set
            {
                _isHex = value;
                // Switching modes converts the shown value and the read-back value in place.
                // Example: "255" becomes "FF" in hex mode, and "FF" becomes "255" again when
                // switched back. Text that does not parse is left as it is.
                if (_isHex)
                {
                    if (int.TryParse(_inputValue, out int t0))
                    {
                        _inputValue = t0.ToString("X");
                    }
                    if (int.TryParse(_inputRetVal, out int t1))
                    {
                        _inputRetVal = t1.ToString("X");
                    }
                }
                else
                {

                    if (int.TryParse(_inputValue, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out int t0))
                    {
                        _inputValue = t0.ToString();
                    }
                    if (int.TryParse(_inputRetVal, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out int t1))
                    {
                        _inputRetVal = t1.ToString();
                    }
                }
                // Both value fields are re-announced because their backing fields were changed
                // directly, bypassing their setters.
                RaisePropertyChanged(nameof(InputValue));
                RaisePropertyChanged(nameof(InputReturnValue));
                RaisePropertyChanged(nameof(ValueShowHex));
            }
        }

        /// <summary>
        /// 返回值
        /// </summary>
        public string InputReturnValue
        {
            get => _inputRetVal;
            set
            {
                _inputRetVal = value;
                RaisePropertyChanged(nameof(InputReturnValue));
            }
        }

        /// <summary>
        /// 读写指令状态
        /// </summary>
        public string RWState
        {
            get => _rwState;
            set
            {
                _rwState = value;
                RaisePropertyChanged(nameof(RWState));
            }
        }

        /// <summary>
        /// 读取
        /// </summary>
        public ICommand ReadInputCommand => new RelayCommand(ReadInput);

        /// <summary>
        /// 写入
        /// </summary>
        public ICommand WriteInputCommand => new RelayCommand(WriteInput);

        #region 监控变量
        /// <summary>
        /// The input stack is hidden until ShowInputStack is set.
        /// </summary>
        private Visibility _showInput = Visibility.Hidden;
        /// <summary>
        /// The group defaults to "0", so the built address starts at 0x0000 or 0x2000.
        /// </summary>
        private string _inputFirst = "0";
        private int _inputChar;
        private byte _inputSecond;
        private string _inputValue;
        private bool _isHex;
        private string _inputRetVal;
        private string _rwState;
        #endregion


        #region 监控命令实现
        /// <summary>
        /// 指令读操作
        /// </summary>
        private void ReadInput()
        {
            // The address is validated before the connection check, so a bad group shows its own
            // message first.
            ushort uinput32Addr = ConvertSerialNumber(out bool isSuccess);
            if (!isSuccess)
            {
                return;
            }
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(Resources.UnComm);
                return;
            }
            RWState = "Reading";
            // Reads one word at the built address and shows it in the current display mode.
            var vals = ProjectManager.Instance.CurrentProject.ReadVals(uinput32Addr, 1);
            InputValue = _isHex ? vals[0].ToString("X") : vals[0].ToString();
            // The read-back field is cleared because it belongs only to the last write.
            InputReturnValue = "";
            RWState = "Addr:" + uinput32Addr.ToString("X") + " Read Done";
        }

        /// <summary>
        /// 指令写操作
        /// </summary>
        private void WriteInput()
        {
            ushort uinput32Addr = ConvertSerialNumber(out bool isSuccess);
            if (!isSuccess)
            {
                return;
            }
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(Resources.UnComm);
                return;
            }
            bool result = false;
            short val;
            if (_isHex)
            {
                // The value must fit a 16-bit signed word. Hex text is taken as raw bits, so
                // "FFFF" is written as -1. Decimal text outside -32768 to 32767 is rejected.
                result = short.TryParse(_inputValue, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out val);
            }
            else
            {
                result = short.TryParse(_inputValue, out val);
            }
            if (!result)
            {
                Message.Show("转换输入值失败");
                return;
            }
            RWState = "Writing";
            try
            {
                // For addresses 0x2001 and 0x2209 the reply is not CRC-checked; the finally block
                // turns checking back on for every address.
                if (uinput32Addr == 0x2001 || uinput32Addr == 0x2209)
                {
                    WordsHelper.IsCheckCrc = false;
                }
                ProjectManager.Instance.CurrentProject.WriteSingle(uinput32Addr, val);
            }
            finally
            {
                WordsHelper.IsCheckCrc = true;
            }
            // The value is read back after the write, so the panel shows what the drive actually
            // holds.
            var retVals = ProjectManager.Instance.CurrentProject.ReadVals(uinput32Addr, 1);
            InputReturnValue = _isHex ? retVals[0].ToString("X") : retVals[0].ToString();
            RWState = "Addr:" + uinput32Addr.ToString("X") + " Write Done";
        }

        /// <summary>
        /// 转换Input的属性号
        /// </summary>
        /// <returns></returns>
        private ushort ConvertSerialNumber(out bool isSuccess)
        {
            // The prefix digit picks the high nibble of the group byte: an index of 0 gives 0x0?,
            // any other index gives 0x2?.
            var iChar = (InputCharIndex == 0 ? "0" : "2");
            if (string.IsNullOrEmpty(_inputFirst))
            {
                _inputFirst = "0";
            }
            var szInput = iChar + _inputFirst;
            // The prefix and group are parsed together as one hex byte. Example: index 1 and "5"
            // give "25" = 0x25. Index 1 and "15" give "215", which does not fit a byte and is
            // rejected.
            if (byte.TryParse(szInput
                , NumberStyles.HexNumber
                , NumberFormatInfo.CurrentInfo
                , out byte first) == false)
            {
                Message.Show(" - 前" + szInput + " 非有效数值");
                isSuccess = false;
                return 0;
            }

            // The group byte forms the high byte and the second input the low byte. Example: 0x25
            // and 0x0A give 0x250A.
            var retVal = (ushort)((first << 8) + _inputSecond);
            isSuccess = true;
            return retVal;
        }
        #endregion

        #endregion
    }
}
