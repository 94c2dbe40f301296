/*
 * View model for a page that picks the encoder type, shows the parameter rows that belong to that
 * type, reads and writes those rows on the current project, and runs two device procedures started
 * by First and Second. Choosing an EncoderItem triggers ResetItems, which rebuilds the row
 * collections from fresh device reads. ReadDatas fills those rows in one batch, and WriteDatas
 * sends them back with PA-01.0 written last. A single 100 ms DispatcherTimer polls whichever
 * procedure _currentPage names. A separate 1 s timer refreshes the U4-23 row while encoder type 2
 * is selected. InitData and DisposeData subscribe to and unsubscribe from project state changes,
 * so they are meant to be called as a pair.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Utility;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ServoView.ViewModel.ParamConfig
{
	public class IdentifyConfigViewModel : BaseViewModel
	{
		/// <summary>
		/// Template for reading PA-55. ReadDatas replaces it with the value read back, and later
		/// lookups rely on its SerialNumber.
		/// </summary>
		private ServoParaVal _pa55 = new ServoParaVal();
		/// <summary>
		/// These lists act as read templates, matched by SerialNumber. ResetItems reads them again
		/// from the device, and ReadDatas replaces them with the values it read.
		/// </summary>
		private List<ServoParaVal> _params2 = new List<ServoParaVal>();
		private List<ServoParaVal> _paramsBissc = new List<ServoParaVal>();
		private List<ServoParaVal> _paramsPa = new List<ServoParaVal>();
		private List<RealParaItem> _allItems = new List<RealParaItem>();
		/// <summary>
		/// 1 means the First procedure and 2 means the Second. It is set at the start of First and
		/// Second even when they return early, and _timer_Tick and StopAll branch on it.
		/// </summary>
		private int _currentPage;
		private Visibility _showWaitIcon = Visibility.Collapsed;
		private bool _enabled;
		private string _tip;
		/// <summary>
		/// While a procedure runs, this 100 ms poll is enabled, and its IsEnabled serves as the
		/// "procedure in progress" test in StopFirst, CheckStopAll and ClosingCheckData.
		/// </summary>
		private DispatcherTimer _timer;
		/// <summary>
		/// Runs only while encoder type 2 is selected: ResetItems starts it for that type and stops
		/// it for others, and InitData restarts it.
		/// </summary>
		private DispatcherTimer _hallStateTimer;

		public IdentifyConfigViewModel()
		{
			_timer = new DispatcherTimer();
			_timer.Interval = TimeSpan.FromMilliseconds(100);
			_timer.Tick += _timer_Tick;
			_hallStateTimer = new DispatcherTimer();
			_hallStateTimer.Interval = TimeSpan.FromMilliseconds(1000);
			_hallStateTimer.Tick += _hallStateTimer_Tick;
			ShowWait = Visibility.Collapsed;
			ContentEnabled = true;
			_pa55 = new ServoParaVal("PA-55");

			_params2.Clear();
			_params2.Add(new ServoParaVal("PA-02.1"));
			_params2.Add(new ServoParaVal("PA-04"));
			_paramsBissc.Clear();
			_paramsBissc.Add(new ServoParaVal("P7-22"));
			_paramsBissc.Add(new ServoParaVal("P7-25"));
			_paramsBissc.Add(new ServoParaVal("P7-26"));
			_paramsBissc.Add(new ServoParaVal("P7-27"));
			_paramsPa.Clear();
			_paramsPa.Add(new ServoParaVal("PA-05"));
			_paramsPa.Add(new ServoParaVal("PA-06"));
			_paramsPa.Add(new ServoParaVal("PA-07"));
			_paramsPa.Add(new ServoParaVal("PA-08"));
			_paramsPa.Add(new ServoParaVal("PA-09"));
			_paramsPa.Add(new ServoParaVal("PA-02.2"));
			// A read-only row with no backing parameter, whose ShowValue is written only by
			// _hallStateTimer_Tick.
			_hallState = new ShowMotorInfo(null, false);
			_hallState.IsReadOnly = true;
			// With _item still null, the first entry is selected through the field, so ResetItems
			// does not run during construction.
			ResetEncoderTypes();
			_hallState.Name = LanguageManager.Instance.GetResoucesString("HALL状态");
			// On a language change the list is rebuilt, so the labels pick up the new translation
			// while the selected position is kept.
			LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
		}

		private void _hallStateTimer_Tick(object sender, EventArgs e)
		{
			// Offline projects are skipped, so the row keeps its last shown value.
			if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
			var val = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("U4-23"));
			_hallState.ShowValue = Servo.BaseTool.Tools.StringHelper.ToBinaryString(val.Value, 3);
		}

		private void Instance_LanguageChanged(object sender, EventArgs e)
		{
			ResetEncoderTypes();
			_hallState.Name = LanguageManager.Instance.GetResoucesString("HALL状态");
		}

		private void ResetEncoderTypes()
		{
			// Captures the position of the current choice before the entries are recreated. For
			// example, BISS-C at index 3 stays at index 3 after a language change. An index that
			// no longer exists, such as 6 after the project stops being DDR, falls back to 0.
			var curindex = _item!=null && EncoderTypes.Contains(_item) ? EncoderTypes.IndexOf(_item) : 0;
			EncoderTypes.Clear();
			EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("未配置编码器类型"), 0));
			EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器"), 1));
			EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器+HALL"), 2));
			EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("BISS-C编码器"), 3));
			// The DDR-only entries have codes 4, 8, 9 and 10 at positions 4 to 7, so a position is
			// not the same as a code.
			if(ProjectManager.Instance.CurrentProject?.IsDDR == true)
			{
				EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川17位编码器"), 4));
				EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 19位编码器"), 8));
				EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川23位编码器"), 9));
				EncoderTypes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 23位编码器"), 10));
			}
			RaisePropertyChanged("EncoderTypes");
			// Assigns the field directly, so no rows are rebuilt here; only the binding is
			// notified.
			_item = curindex < EncoderTypes.Count ? EncoderTypes[curindex] : EncoderTypes[0];
			RaisePropertyChanged("EncoderItem");
		}
		public void InitValues()
		{
			// Works only while online, because the selection comes from the device's PA-01.0.
			if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
			var pa01 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PA-01.0"));
			ResetEncoderTypes();
			// Looks up the list entry whose value matches PA-01.0, so DDR codes 8–10 at positions
			// 5–7 are found too.
			var match = EncoderTypes.FirstOrDefault(x => (int)x.Value == pa01.Value);
			if (match != null)
			{
				// The setter runs ResetItems only when this is a different object from the current
				// item.
				EncoderItem = match;
			}
		}
		private ItemStruct _item;
		private bool _reset;
		private ShowMotorInfo _hallState;
		/// <summary>
		/// Rebuilds every row collection for the selected code, reading each group from the device.
		/// ButtonsEnabled and ShowLastView have no change notification of their own, so they are
		/// raised by hand.
		/// </summary>
		private void ResetItems()
		{
			if (EncoderItem == null) return;

			_hallStateTimer.Stop();
			ParametersPage2.Clear();
			// Code 0 (no type configured) disables the buttons.
			ButtonsEnabled = (int)EncoderItem.Value != 0;
			RaisePropertyChanged("ButtonsEnabled");

			// The extra view appears only for code 1, the same code that Second requires from the
			// device.
			ShowLastView = (int)EncoderItem.Value == 1 ? Visibility.Visible : Visibility.Collapsed;
			RaisePropertyChanged("ShowLastView");
			if ((int)EncoderItem.Value != 0)
			{
				// On non-DDR projects, any configured type gets the PA-55 row first.
				if (ProjectManager.Instance.CurrentProject?.IsDDR != true)
				{
					var pa55 = ProjectManager.Instance.CurrentProject.ReadParam(_pa55);
					RealParaItem param = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(pa55.SerialNumber);
					if (param != null) ParametersPage2.Add(new ShowMotorInfo(param));
				}

			}


			//BisscC编码器
			if ((int)EncoderItem.Value == 3)
			{
				// Code 3 adds the P7-22 and P7-25 to P7-27 rows.
				ProjectManager.Instance.CurrentProject.ReadParams(_paramsBissc).ForEach(x =>
				{
					RealParaItem param = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(x.SerialNumber);
					if (param != null) ParametersPage2.Add(new ShowMotorInfo(param));
				});
			}
			else if ((int)EncoderItem.Value == 2)
			{
				// Code 2 shows the HALL row and starts its 1 s refresh.
				ParametersPage2.Add(_hallState);
				_hallStateTimer.Start();
				//U4-23   HALL状态监控,用二进制表 
			}
			else if ((int)EncoderItem.Value == 1 || (int)EncoderItem.Value== 8 || (int)EncoderItem.Value== 10)
			{
				// Codes 1, 8 and 10 add the PA-02.1 and PA-04 rows.
				ProjectManager.Instance.CurrentProject.ReadParams(_params2).ForEach(x =>
				{
					RealParaItem param = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(x.SerialNumber);
					if (param != null) ParametersPage2.Add(new ShowMotorInfo(param));
				});
			}
			// DDR projects get one synthetic 32-bit row spanning PA-55～PA-56. It is created once
			// and then reused. It shows 2^17 = 131072 for code 4, 2^23 = 8388608 for code 9, and
			// "0" otherwise until ReadDatas fills it. Code 0 removes it.
			if(ProjectManager.Instance.CurrentProject?.IsDDR == true)
			{
				if ((int)EncoderItem.Value <= 0)
				{
					ParametersPageDDR.Clear();
				}
				else
				{

					if (ParametersPageDDR.Count == 0)
					{

						RealParaItem param = new RealParaItem()
						{
							Name = "编码器分辨率",
							SerialNumber = "PA-55～PA-56",
							Unit = "Pulse/Rev",
							BitLength = 32,
							Min = 0,
							Max = 4294967295,
							ModbusAddress = 0xa37,
							IsHex = false
						};
						// Gives the new row an initial value from two words before it is
						// displayed.
						param.SetShowValue(new short[2], true);
						ParametersPageDDR.Add(new ShowMotorInfo(param));
						RaisePropertyChanged(nameof(ParametersPageDDR));
					}

					if ((int)EncoderItem.Value == 4)
					{
						ParametersPageDDR.First().ShowValue = Math.Pow(2,17).ToString();
					}
					else if((int)EncoderItem.Value == 9)
					{
						ParametersPageDDR.First().ShowValue = Math.Pow(2,23).ToString();
					}
					else
					ParametersPageDDR.First().ShowValue = "0";
				}
			}
			// The PA-05 to PA-09 and PA-02.2 rows are rebuilt for every code, including 0.
			ShowPA05To10.Clear();
			ProjectManager.Instance.CurrentProject.ReadParams(_paramsPa).ForEach(x =>
			{
				RealParaItem param = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(x.SerialNumber);
				if (param != null) ShowPA05To10.Add(new ShowMotorInfo(param));
			});
			RaisePropertyChanged("ParametersPage2");
			RaisePropertyChanged("ShowPA05To10");
		}

		/// <summary>
		/// Each get creates a new RelayCommand.
		/// </summary>
		public ICommand FirstCommand { get => new RelayCommand(First); }

		public ICommand SecondCommand { get => new RelayCommand(Second); }
		public ICommand StopFirstCommand { get => new RelayCommand(StopFirst); }

		public ObservableCollection<ItemStruct> EncoderTypes { get; set; } = new ObservableCollection<ItemStruct>();

		public Visibility ShowWait { get { return _showWaitIcon; } set { _showWaitIcon = value; RaisePropertyChanged("ShowWait"); } }

		public bool ContentEnabled { get { return _enabled; } set { _enabled = value; RaisePropertyChanged("ContentEnabled"); } }

		public string ShowStateTip { get { return _tip; } set { _tip = value; RaisePropertyChanged("ShowStateTip"); } }

		public Visibility ShowLastView { get; set; } = Visibility.Collapsed;

		public ObservableCollection<ShowMotorInfo> ParametersPage2 { get; set; } = new ObservableCollection<ShowMotorInfo>();
		public ObservableCollection<ShowMotorInfo> ParametersPageDDR { get; set; } = new ObservableCollection<ShowMotorInfo>();
		public ObservableCollection<ShowMotorInfo> ShowPA05To10 { get; set; } = new ObservableCollection<ShowMotorInfo>();
		/// <summary>
		/// Changes are compared by reference; assigning the same object again does not reload the
		/// rows.
		/// </summary>
		public ItemStruct EncoderItem { get => _item; set { if (_item != value) { _item = value; RaisePropertyChanged(nameof(EncoderItem)); ResetItems(); } } }
		public bool ButtonsEnabled { get; set; } = true;

		public ICommand ReadCommand { get => new RelayCommand(ReadDatas); }
		public ICommand WriteCommand { get => new RelayCommand(WriteDatas); }

		/// <summary>
		/// Reads PA-01.0, every parameter group and PA-56 in one batch. It copies each result into
		/// the row with the same SerialNumber; results without a row are ignored.
		/// </summary>
		private void ReadDatas()
		{
			if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
			List<ServoParaVal> paras = new List<ServoParaVal>();
			paras.Add(new ServoParaVal("PA-01.0")); //编码器类型
			paras.Add(_pa55);
			paras.AddRange(_params2);
			paras.AddRange(_paramsBissc);
			paras.AddRange(_paramsPa);
			paras.Add(new ServoParaVal("PA-56"));
			paras = ProjectManager.Instance.CurrentProject.ReadParams(paras);
			paras.ForEach(x =>
			{
				// Rows such as the HALL row have no RealPara and so are never matched here.
				var target = ParametersPage2.FirstOrDefault(p => p.RealPara?.SerialNumber == x.SerialNumber);
				if (target?.RealPara != null)
				{
					target.RealPara.SetShowValue(x.ShortsValue, false);
					target.ShowValue = target.RealPara.ShowValue;
				}
				var target05to10 = ShowPA05To10.FirstOrDefault(p => p.RealPara?.SerialNumber == x.SerialNumber);
				if (target05to10?.RealPara != null)
				{
					target05to10.RealPara.SetShowValue(x.ShortsValue, false);
					target05to10.ShowValue = target05to10.RealPara.ShowValue;
				}
			});
			if(ParametersPageDDR.Count > 0)
			{
				var pa56 = paras.FirstOrDefault(x => x.SerialNumber == "PA-56");
				_pa55 = paras.FirstOrDefault(x => x.SerialNumber == _pa55.SerialNumber);
				// Combines the two halves in decimal. For example, PA-56 = 13 and PA-55 = 1072
				// give 13 * 10000 + 1072 = "131072".
				ParametersPageDDR.First().ShowValue = (pa56.Value *10000 +_pa55.Value).ToString();
			}
			// Each list keeps only its own serial numbers but now holds the values just read.
			_params2 = paras.Where(x => _params2.Select(a => a.SerialNumber).Contains(x.SerialNumber)).ToList();
			_paramsBissc = paras.Where(x => _paramsBissc.Select(a => a.SerialNumber).Contains(x.SerialNumber)).ToList();
			_paramsPa = paras.Where(x => _paramsPa.Select(a => a.SerialNumber).Contains(x.SerialNumber)).ToList();

			var pa01 = paras.FirstOrDefault(x => x.SerialNumber == "PA-01.0");
			// If PA-01.0 names a different type, the setter reruns ResetItems, which rereads every
			// group. With no matching code, FirstOrDefault yields null and ResetItems stops at its
			// null check.
			if (pa01 != null) EncoderItem = EncoderTypes.FirstOrDefault(x => (int)x.Value == pa01.Value);

			RaisePropertyChanged("ParametersPage2");
			RaisePropertyChanged("ShowPA05To10");
			Message.Show(LanguageManager.Instance.GetResoucesString("读取成功"));
		}
		/// <summary>
		/// Writes the rows group by group: first the parameter page, then PA-05 to PA-10, then the
		/// DDR resolution row. The type code goes to PA-01.0 last.
		/// </summary>
		private void WriteDatas()
		{
			if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;

			var target = ParametersPage2.Select(x => x.RealPara).ToList();
			ProjectManager.Instance.CurrentProject.WriteParams(target);
			var target05To10 = ShowPA05To10.Select(x => x.RealPara).ToList();
			ProjectManager.Instance.CurrentProject.WriteParams(target05To10);

			// The DDR resolution row is written only on DDR projects and only once the row exists.
			if(ProjectManager.Instance.CurrentProject.IsDDR && ParametersPageDDR.Count > 0)
			{
				var ddrPa55Pa56 = ParametersPageDDR.Select(x => x.RealPara).ToList();
				ProjectManager.Instance.CurrentProject.WriteParams(ddrPa55Pa56);
			}

			ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("PA-01.0", (int)EncoderItem.Value), false);
			Message.Show(LanguageManager.Instance.GetResoucesString("写入成功"));
		}

		/// <summary>
		/// Runs these checks in order: online, then IsOpenGate, then IsAllowOperating, then a
		/// confirmation that must return true. Only after all of them pass does it lock the page
		/// and start polling.
		/// </summary>
		private void First()
		{
			_currentPage = 1;
			if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
			{
				Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
				return;
			}
			if (ProjectManager.Instance.CurrentProject?.IsOpenGate == true)
			{
				Message.Show(LanguageManager.Instance.GetResoucesString("龙门下暂不支持该功能"));
				return;
			}
			if (!SettingCondition()) return;
			var result = Message.Show(LanguageManager.Instance.GetResoucesString("调试过程中电机会移动,请注意安全!"), "", MessageBoxButton.OKCancel);
			if (result != true) return;
			ShowWait = Visibility.Visible;
			ContentEnabled = false;
			_reset = false;
			// Despite the variable name, this reads PA-01.1. It is kept so that TickFirst can
			// report whether it changed during the procedure.
			var pa01 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PA-01.1"));
			_firstDirection = pa01.Value;
			SendStartFirst();
			_timer.Start();
		}

		private int _firstDirection;
		private void Second()
		{
			_currentPage = 2;
			if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
			{
				Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
				return;
			}
			if (ProjectManager.Instance.CurrentProject?.IsOpenGate == true)
			{
				Message.Show(LanguageManager.Instance.GetResoucesString("龙门下暂不支持该功能"));
				return;
			}

			// Checks the device's stored PA-01.0, not the combo selection; only code 1 proceeds.
			var pa01 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PA-01.0"));
			if (pa01.Value != 1)
			{
				Message.Show(LanguageManager.Instance.GetResoucesString("当前编码器类型无需进行寻相操作。"));
				ShowWait = Visibility.Collapsed;
				ContentEnabled = true;
				return;
			}

			if (!SettingCondition()) return;
			ShowWait = Visibility.Visible;
			ContentEnabled = false;
			SendStartSecond();
			_timer.Start();
		}

		/// <summary>
		/// Writes 1 to 8467, waits 100 ms on the calling thread, then writes 1 to 8453.
		/// SendStopFirst undoes these in reverse order, writing 0 to 8453 and then 2 to 8467.
		/// </summary>
		private void SendStartFirst()
		{
			LogHelper.Info($"start first , page :{_currentPage}");
			ProjectManager.Instance.CurrentProject.WriteSingle(8467, 1);
			System.Threading.Thread.Sleep(100);
			ProjectManager.Instance.CurrentProject.WriteSingle(8453, 1);
		}
		private void SendStopFirst()
		{
			// ShowWait doubles as the "running" flag. StopAll collapses it afterwards, so a second
			// StopAll sends nothing.
			if (ShowWait != Visibility.Visible) return;
			ProjectManager.Instance.CurrentProject.WriteSingle(8453, 0);
			ProjectManager.Instance.CurrentProject.WriteSingle(8467, 2);
			_reset = false;
		}
		/// <summary>
		/// Same sequence as SendStartFirst, but with 8466 in place of 8467.
		/// </summary>
		private void SendStartSecond()
		{
			LogHelper.Info($"start second , page :{_currentPage}");
			ProjectManager.Instance.CurrentProject.WriteSingle(8466, 1);
			System.Threading.Thread.Sleep(100);
			ProjectManager.Instance.CurrentProject.WriteSingle(8453, 1);
		}
		private void SendStopSecond()
		{
			if (ShowWait != Visibility.Visible) return;
			ProjectManager.Instance.CurrentProject.WriteSingle(8453, 0);
			ProjectManager.Instance.CurrentProject.WriteSingle(8466, 2);
		}

		/// <summary>
		/// Runs on the UI thread, because this is a DispatcherTimer.
		/// </summary>
		private void _timer_Tick(object sender, EventArgs e)
		{
			if (_currentPage == 1)
			{
				TickFirst(); return;
			}
			if (_currentPage == 2)
			{
				TickSecond();
			}
		}

		/// <summary>
		/// Polls status 5142 each tick. Status 3 writes 1 to 8453 again and marks the second pass;
		/// it repeats on every tick while 3 persists. Status 4 ends the procedure with success and
		/// -1 with failure. Any other value only updates the progress tip.
		/// </summary>
		private void TickFirst()
		{
			var shs = ProjectManager.Instance.CurrentProject.ReadVals(5142, 1);
			if (shs[0] == 3)
			{
				ProjectManager.Instance.CurrentProject.WriteSingle(8453, 1);
				_reset = true;
			}
			else if (shs[0] == 4||shs[0]==-1)
			{
				_timer.Stop();
				LogHelper.Info("Stop First");
				// Sent before ShowWait is collapsed, because SendStopFirst does nothing once
				// ShowWait is collapsed.
				SendStopFirst();
				ShowStateTip = string.Empty;
				Message.Show(shs[0]==4 ? "成功":"失败");
				// An extra message appears when PA-01.1 differs from the value recorded in First.
				if(ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PA-01.1"))?.Value != _firstDirection)
				{
					Message.Show(LanguageManager.Instance.GetResoucesString("方向已取反"));
				}
				Application.Current?.Dispatcher.Invoke(() =>
				{
					ShowWait = Visibility.Collapsed;
					ContentEnabled = true;
				});
			}
			else
			{
				ShowStateTip = _reset ? LanguageManager.Instance.GetResoucesString("正在校验-第二次") : LanguageManager.Instance.GetResoucesString("正在校验-第一次");
			}
		}
		/// <summary>
		/// Waits until 8453 reads back as 0, then takes the result from 5141, where 1 means
		/// success.
		/// </summary>
		private void TickSecond()
		{
			var shs = ProjectManager.Instance.CurrentProject.ReadVals(8453, 1);
			if (shs[0] == 0)
			{
				_timer.Stop();
				LogHelper.Info("Stop Second");
				SendStopSecond();
				shs = ProjectManager.Instance.CurrentProject.ReadVals(5141, 1);
				Message.Show(shs[0] == 1 ? "成功" : "失败");
				Application.Current?.Dispatcher.Invoke(() =>
				{
					ShowWait = Visibility.Collapsed;
					ContentEnabled = true;
				});
			}
		}

		/// <summary>
		/// The only check is the project's IsAllowOperating; a false result silently cancels First
		/// or Second.
		/// </summary>
		public bool SettingCondition()
		{

			if (!ProjectManager.Instance.CurrentProject.IsAllowOperating()) return false;
			return true;
		}
		private void StopFirst()
		{
			// Acts only on a running First procedure; a running Second is not stopped here.
			if (_currentPage != 1 || !_timer.IsEnabled) return;

			if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
			{
				Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
				return;
			}
			StopAll();
		}

		public void InitData()
		{
			// Must be balanced by DisposeData, which removes this handler. The HALL timer is
			// restarted here because DisposeData stops it.
			ServoEvents.PrjStatesChanged += CheckStopAll;
			if (EncoderItem != null && (int)EncoderItem.Value == 2) _hallStateTimer.Start();
		}
		/// <summary>
		/// Adds the DDR resolution row on DDR projects or removes it otherwise. Unlike ResetItems,
		/// it sets the shown value only when it creates the row.
		/// </summary>
		public void CheckType()
		{
			if (ProjectManager.Instance.CurrentProject?.IsDDR == true)
			{
				if (ParametersPageDDR.Count == 0)
				{
					RealParaItem param = new RealParaItem()
					{
						Name = "编码器分辨率",
						SerialNumber = "PA-55～PA-56",
						Unit = "Pulse/Rev",
						BitLength = 32,
						Min = 0,
						Max = 4294967295,
						ModbusAddress = 0xa37,
						IsHex = false
					};
					param.SetShowValue(new short[2], true);
					ParametersPageDDR.Add(new ShowMotorInfo(param));
					RaisePropertyChanged(nameof(ParametersPageDDR));

					if ((int)EncoderItem.Value == 4)
					{
						ParametersPageDDR.First().ShowValue = Math.Pow(2, 17).ToString();
					}
					else if ((int)EncoderItem.Value == 9)
					{
						ParametersPageDDR.First().ShowValue = Math.Pow(2, 23).ToString();
					}
					else
						ParametersPageDDR.First().ShowValue = "0";
					RaisePropertyChanged(nameof(ParametersPageDDR));

				}
			}
			else
			{
				if (ParametersPageDDR.Count > 0)
				{
					ParametersPageDDR.Clear();
					RaisePropertyChanged(nameof(ParametersPageDDR));
				}
			}
		}

		private void CheckStopAll(object sender, EventArgs e)
		{
			// Any project state change reaches here, but a procedure is stopped only when the
			// current state is an error and polling is active.
			if (ProjectManager.Instance.States?.Current?.IsError == true && _timer.IsEnabled)
			{
				StopAll();
			}
		}
		/// <summary>
		/// Sends the stop sequence for whichever procedure _currentPage names, then stops polling.
		/// The finally block unlocks the page even if a write throws.
		/// </summary>
		private void StopAll()
		{
			try
			{
				LogHelper.Info("StopAll");
				if (_currentPage == 1)
				{
					SendStopFirst();
				}
				else if (_currentPage == 2)
				{
					SendStopSecond();
				}
				_timer.Stop();
				ShowStateTip = string.Empty;
			}
			finally
			{
				Application.Current?.Dispatcher.Invoke(() =>
				{
					ShowWait = Visibility.Collapsed;
					ContentEnabled = true;
					LogHelper.Info("StopAll refreshed");
				});
			}
		}

		/// <summary>
		/// Unsubscribes first, so a state change arriving during the stop cannot reenter StopAll.
		/// </summary>
		public void DisposeData()
		{
			ServoEvents.PrjStatesChanged -= CheckStopAll;
			_hallStateTimer.Stop();
			StopAll();
		}
		/// <summary>
		/// Returns true when the page may close. While a procedure runs, closing needs
		/// confirmation, and a confirmed close stops the procedure first.
		/// </summary>
		public bool ClosingCheckData()
		{
			if (_timer?.IsEnabled != true)
				return true;
			var result = Message.Show(LanguageManager.Instance.GetResoucesString("关闭界面将结束校验，是否继续?"), "", MessageBoxButton.OKCancel);
			if (result == true)
			{
				StopAll();
				return true;
			}
			return false;
		}
	}
}
