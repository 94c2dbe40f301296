/*
 * Serves as the main window's view model. One static instance holds the screen view models keyed
 * by name, the station list taken from the project manager, and the connection and error flags
 * shown in the window. Commands route to methods that open and save project files, show dialogs,
 * switch screens through ViewHelper and write to the connected drive. Opening a file picks a
 * loader from its extension, fills the matching tool view models and clicks the matching left-menu
 * entry; saving gathers the same data back into one .spro file. Device and project-state events
 * from ServoEvents refresh the station list and flags on the UI thread.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Config;
using Servo.Project.Enums;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using Servo.ViewModel.Base;
using ServoView;
using ServoView.View.Controls;
using ServoView.View.ToolViews;
using ServoView.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Servo.ViewModel;

public class MainWindowModel : BaseViewModel
{
	/// <summary>
	/// IsChecked, TopMenus and Tips are plain auto-properties with no notification of their own;
	/// ChangeLanguage raises notifications for them after a culture switch.
	/// </summary>
	public bool IsChecked { get; set; }

	public string TopMenus { get; set; }

	/// <summary>
	/// Index into ServoItems of the selected station, or -1 while UpdateDevice rebuilds the list;
	/// UpdateDevice also writes it directly to avoid the setter's side effect.
	/// </summary>
	private int _servoIndex;

	public string Tips { get; set; }

	public int ServoItemIndex
	{
		get
		{
			return _servoIndex;
		}
		set
		{
			// The project manager switches station only when the index is in range and differs
			// from the stored one. An index of -1 or past the end is still stored and announced.
			// Example: with 3 stations, going from 0 to 2 calls UpdateCurrent with ServoItems[2],
			// while setting 5 just stores 5.
			if (value >= 0 && value < ServoItems.Count && _servoIndex != value)
			{
				StationConfig station = ServoItems[value];
				ProjectManager.Instance.UpdateCurrent(station);
			}
			_servoIndex = value;
			RaisePropertyChanged("ServoItemIndex");
		}
	}

	public StationConfig CurrentStation
	{
		get
		{
			// An out-of-range index, such as -1 during a refresh, yields a new default
			// StationConfig instead of throwing, so bindings never receive null.
			if (_servoIndex < 0 || _servoIndex >= ServoItems.Count)
			{
				return new StationConfig();
			}
			return ServoItems[_servoIndex];
		}
	}

	/// <summary>
	/// Computed on every read with no notification of its own, so CloseProject raises it
	/// explicitly; it is also the can-execute test of the Save, Save As and Close commands.
	/// </summary>
	public bool HasPrj => ProjectManager.Instance.CurrentProject != null;

	/// <summary>
	/// IsConnected and IsErr are written by UpdateStates, which raises a notification after each
	/// write.
	/// </summary>
	public bool IsConnected { get; set; }

	public bool IsErr { get; set; }

	private string _offPath;

	/// <summary>
	/// Holds only the file name (FileInfo.Name) of the last opened file and is cleared when the
	/// project closes.
	/// </summary>
	public string OfflinePath
	{
		get
		{
			return _offPath;
		}
		set
		{
			_offPath = value;
			RaisePropertyChanged("OfflinePath");
		}
	}

	/// <summary>
	/// Created once at type initialization; the constructor is private, so every caller shares the
	/// Models dictionary and the event subscriptions made there.
	/// </summary>
	public static MainWindowModel Instance { get; private set; } = new MainWindowModel();

	public StatusController Status { get; set; } = new StatusController();

	/// <summary>
	/// Screen view models keyed by name; several keys match the names this class passes to
	/// VirtualClick and SwitchScreen. Some entries are shared Instance singletons, others are new
	/// objects.
	/// </summary>
	public Dictionary<string, BaseViewModel> Models { get; private set; } = new Dictionary<string, BaseViewModel>();

	/// <summary>
	/// Refilled by UpdateDevice on the UI thread from ProjectManager.GetStationConfigs.
	/// </summary>
	public ObservableCollection<StationConfig> ServoItems { get; set; } = new ObservableCollection<StationConfig>();

	/// <summary>
	/// Raised by ChangeStyle with the style name before ChangeResources runs.
	/// </summary>
	public EventHandler<string> ChangeStyleEvent;

	/// <summary>
	/// Each command property builds a new command object every time it is read; Save, Save As and
	/// Close can run only while HasPrj is true, and the rest have no condition.
	/// </summary>
	public ICommand ChangeLanguageCommand => new RelayCommand<string>(ChangeLanguage, (string _) => true);

	public ICommand ChangeStyleCommand => new RelayCommand<string>(ChangeStyle, (string _) => true);

	public ICommand NewPrjCommand => new BaseCommand(delegate
	{
		NewPrj();
	}, () => true);

	public ICommand OpenPrjCommand => new RelayCommand(delegate
	{
		OpenPrj();
	}, () => true);

	public ICommand SavePrjCommand => new BaseCommand(delegate
	{
		SavePrj();
	}, () => HasPrj);

	public ICommand SaveAsCommand => new BaseCommand(delegate
	{
		SaveAs();
	}, () => HasPrj);

	public ICommand CloseProjectCommand => new BaseCommand(delegate
	{
		CloseProject();
	}, () => HasPrj);

	public ICommand OpenHelpDoc => new BaseCommand(delegate
	{
		OpenHelpDocument();
	}, () => true);

	public ICommand CommunicateCommand => new BaseCommand(delegate
	{
		ConfigCommunicate();
	}, () => true);

	public ICommand AlarmCommand => new RelayCommand(delegate
	{
		AlarmShow();
	});

	public ICommand MonitorCommand => new RelayCommand(delegate
	{
		OpenMonitor();
	});

	public ICommand FreeMonitorCommand => new RelayCommand(delegate
	{
		OpenFreeMonitor();
	});

	public ICommand AutoGainCommand => new RelayCommand(delegate
	{
		GainAdjust();
	});

	/// <summary>
	/// Passes the command parameter string to OpenPage, where names not listed do nothing.
	/// </summary>
	public ICommand OpenPageCommand => new RelayCommand<string>(delegate(string x)
	{
		OpenPage(x);
	}, (string _) => true);

	public ICommand RestartCommand => new RelayCommand(delegate
	{
		SoftRestart();
	});

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each screen name may be registered only once
	/// here.
	/// </summary>
	private MainWindowModel()
	{
		Models.Add("CommConfig", new ParamConfig.CommViewModel());
		Models.Add("DriveInfo", MainConnectViewModel.Instance);
		Models.Add("ParamConfigAll", new ParamConfig.ParamConfigViewModel());
		Models.Add("PowerConfig", new ParamConfig.PowerViewModel());
		Models.Add("ElectricalMachineryInfo", new ParamConfig.ElectricalMachineryViewModel());
		Models.Add("ElectricalFeedBack", new ParamConfig.ElectricalFeedBackViewModel());
		Models.Add("LimitConfig", new ParamConfig.LimitViewModel());
		Models.Add("DigitIOConfig", new ParamConfig.DigitIOViewModel());
		Models.Add("VirtualIOConfig", new ParamConfig.VirtualIOViewModel());
		Models.Add("OriginSearchConfig", new ParamConfig.OriginSearchViewModel());
		Models.Add("PrecisionCompConfig", new ServoView.ViewModel.ParamConfig.PrecisionCompViewModel());
		Models.Add("CoggingTorqueCompConfig", new ParamConfig.CoggingTorqueCompViewModel());
		Models.Add("CompareOutConfig", new ParamConfig.CompareOutViewModel());
		Models.Add("EnableConfig", new ParamConfig.EnableViewModel());
		Models.Add("FastControlConfig", new ServoView.ViewModel.ParamConfig.FastControlViewModel());
		Models.Add("SyncGantryBetaConfig", new ServoView.ViewModel.ParamConfig.SyncGantryBetaViewModel());
		Models.Add("ErrAlarmConfig", new ErrConfig.ErrAlarmViewModel());
		Models.Add("UGroupParamMonitor", new MonitorConfig.UGroupParamMonitorViewModel());
		Models.Add("MonitorPanel", MonitorConfig.MonitorPanelViewModel.Instance);
		Models.Add("ReturnZero", new ServoView.ViewModel.MotionConfig.ReturnZeroViewModel());
		Models.Add("FreeMonitorPanel", new ServoView.ViewModel.MonitorConfig.FreeMonitorViewModel());
		Models.Add("CurrentLoopConfig", Servo.ViewModel.ControlConfig.CurrentLoopViewModel.Instance);
		Models.Add("SpeedLoopConfig", Servo.ViewModel.ControlConfig.SpeedLoopViewModel.Instance);
		Models.Add("PositionLoopConfig", Servo.ViewModel.ControlConfig.PositionLoopViewModel.Instance);
		Models.Add("ClosedLoopConfig", new ControlConfig.ClosedLoopViewModel());
		Models.Add("WorkModeConfig", new MotionConfig.WorkModeViewModel());
		Models.Add("SoftResetConfig", new MotionConfig.SoftResetViewModel());
		Models.Add("EmergencyStopConfig", new MotionConfig.EmergencyStopViewModel());
		Models.Add("Dotting", new ServoView.ViewModel.MotionConfig.DottingViewModel());
		Models.Add("ConOscillogramConfig", OscillogramConfig.ConOscillogramViewModel.Instance);
		Models.Add("SystemAnalyseConfig", new HarmoniousConfig.SystemAnalyseViewModel());
		Models.Add("InertiaIdentifyConfig", new HarmoniousConfig.InertiaIdentifyViewModel());
		Models.Add("AutoGainConfig", new HarmoniousConfig.AutoInertiaViewModel(isWizard: false));
		Models.Add("ResonateRestrainConfig", new HarmoniousConfig.ResonateRestrainViewModel());
		Models.Add("VibrationMonitorConfig", new HarmoniousConfig.VibrationMonitorViewModel());
		Models.Add("ARestrainConfig", new HarmoniousConfig.ARestrainViewModel());
		Models.Add("RigidSelectConfig", new HarmoniousConfig.RigidSelectViewModel());
		Models.Add("OneKeySetConfig", new HarmoniousConfig.OneKeySetViewModel());
		Models.Add("CurveFitting", new HarmoniousConfig.CurveFittingViewModel());
		Models.Add("CurveAnalysis", new ServoView.ViewModel.OscillogramConfig.CurveAnalysisViewModel());
		Models.Add("PreferenceConfig", new CommonConfig.PreferenceViewModel());
		Models.Add("BackUpConfig", new ParamDataConfig.BackUpViewModel());
		Models.Add("RecoveryConfig", new ParamDataConfig.RecoveryViewModel());
		Models.Add("DataTransConfig", new ParamDataConfig.DataTransViewModel());
		Models.Add("NetWorkConfig", new EtherCATConfig.NetWorkViewModel());
		Models.Add("FirstPage", new ServoView.ViewModel.WizardViews.FirstPageViewModel());
		// Device changes and finished parameter loads both rebuild the station list; these
		// static-event subscriptions are not removed anywhere in this class.
		ServoEvents.DeviceChanged += new EventHandler(UpdateDevice);
		ServoEvents.ParamsLoaded += new EventHandler(UpdateDevice);
		// Reads RegConfig.Instance and discards it, so its creation runs during this constructor.
		_ = RegConfig.Instance;
		// Any project state change refreshes the connection and error flags.
		ServoEvents.PrjStatesChanged += (EventHandler<PrjStatesEventArgs>)delegate
		{
			UpdateStates();
		};
	}

	/// <summary>
	/// Switches the culture, then raises notifications for text-bearing properties so bound views
	/// re-read them; their stored values are not changed here.
	/// </summary>
	public void ChangeLanguage(string culture)
	{
		LanguageManager.Instance.ChangeCulture(culture);
		RaisePropertyChanged("IsChecked");
		RaisePropertyChanged("Menus");
		RaisePropertyChanged("TopMenus");
		RaisePropertyChanged("Tips");
	}

	public void ChangeStyle(string style)
	{
		ChangeStyleEvent?.Invoke(this, style);
		ChangeResources(style);
	}

	private void ChangeResources(string style)
	{
	}

	private void NewPrj()
	{
	}

	private void OpenPrj()
	{
		OpenProject();
	}

	/// <summary>
	/// Shows an open dialog for the five supported extensions and returns the chosen path after
	/// passing it to OpenFile. A cancelled dialog, or one with no result, returns an empty string.
	/// </summary>
	public string OpenProject()
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = "SPRO|*.spro|RSVM|*.rsvm|SVM|*.svm|SVP|*.svp|SVO|*.svo";
		openFileDialog.Title = "open";
		bool? result = openFileDialog.ShowDialog();
		if (!result.GetValueOrDefault() || !result.HasValue)
		{
			return string.Empty;
		}
		// The path goes through SafePath before it is opened and before it is returned.
		string path = openFileDialog.FileName.SafePath();
		OpenFile(path);
		return path;
	}

	/// <summary>
	/// Loads a whole .spro session written by SavePrj: the parameter group, the screens that were
	/// open and up to three sets of chart data. A blank or missing path returns with no message.
	/// </summary>
	public void OpenSproFile(string file)
	{
		if (string.IsNullOrWhiteSpace(file) || !File.Exists(file))
		{
			return;
		}
		bool createdHere = ProjectManager.Instance.CurrentProject == null;
		if (createdHere)
		{
			ProjectManager.Instance.NewProject();
		}
		// A project is created before parsing when none is open, so a corrupt file closes that new
		// project rather than leaving it half-loaded; a project that was already open stays open.
		ServoDatas datas = new ServoDatas();
		if (!datas.OpenFile(file))
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("文件被损坏，无法打开。"));
			if (createdHere)
			{
				ProjectManager.Instance.CloseCurrent();
			}
			return;
		}
		// The parameters load with request: false, whereas FastDownload passes true. The parameter
		// screen is then opened and checked before the saved center and right screen titles are
		// reopened in their saved order.
		ProjectManager.Instance.CurrentProject.LoadParams(datas.PgroupData, request: false);
		ViewHelper.LeftMenu?.VirtualClick("ParamConfigAll", check: true);
		if (datas.Titles != null)
		{
			if (datas.Titles.CenterTitles.Count > 0)
			{
				datas.Titles.CenterTitles.ForEach(delegate(string x)
				{
					ViewHelper.LeftMenu?.VirtualClick(x, check: false);
				});
			}
			if (datas.Titles.RightTitles.Count > 0)
			{
				datas.Titles.RightTitles.ForEach(delegate(string x)
				{
					ViewHelper.RightDoc.SwitchScreen(x);
				});
			}
		}
		// Each chart block loads only when it passes the test OpenFile applies to its file type:
		// IsDataZone false for mechanical data as for .svp, CheckData false for single-shot data
		// as for .svm, and CheckData true for real-time data as for .rsvm.
		if (datas.MechanicalSampData != null && !datas.MechanicalSampData.IsDataZone())
		{
			ViewHelper.LeftMenu?.VirtualClick("MechanicalPropertieConfig", check: true);
			HarmoniousConfig.MechanicalPropertieViewModel.Instance.LoadSampleData(datas.MechanicalSampData);
		}
		if (datas.SampData != null && !datas.SampData.CheckData())
		{
			ViewHelper.LeftMenu?.VirtualClick("ConOscillSingleConfig", check: false);
			ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance.LoadSampleData(datas.SampData);
		}
		if (datas.RealTimeData != null && datas.RealTimeData.CheckData())
		{
			ViewHelper.LeftMenu?.VirtualClick("ConOscillogramConfig", check: false);
			OscillogramConfig.ConOscillogramViewModel.Instance.LoadSampleData(datas.RealTimeData);
		}
		// After the name is shown, DeviceChanged is raised by hand so UpdateDevice rebuilds the
		// station list for the loaded project.
		OfflinePath = new FileInfo(file).Name;
		ServoEvents.DeviceChanged?.Invoke(null, new EventArgs());
	}

	/// <summary>
	/// Picks a loader from the lower-cased path ending. A .spro file goes to OpenSproFile, which
	/// manages its own project, and every other type first ensures that a project exists.
	/// </summary>
	public void OpenFile(string file)
	{
		if (string.IsNullOrWhiteSpace(file) || !File.Exists(file))
		{
			return;
		}
		string lowerFile = file.ToLower();
		if (lowerFile.EndsWith("spro"))
		{
			OpenSproFile(file);
			return;
		}
		// A project created here stays open even when a branch below returns early. A path
		// matching none of the endings still gets a project and sets OfflinePath.
		if (ProjectManager.Instance.CurrentProject == null)
		{
			ProjectManager.Instance.NewProject();
		}
		// The rsvm test must stay ahead of svm, because a name such as data.rsvm also ends with
		// svm and would otherwise go to the XML loader. EndsWith is checked without a dot, so the
		// final letters alone decide.
		if (lowerFile.EndsWith("rsvm"))
		{
			RealTimeDataSave realTimeDataSave = new RealTimeDataSave();
			// A read error shows the exception message and stops before any screen is opened.
			try
			{
				realTimeDataSave.ReadSampleData(file);
			}
			catch (Exception ex)
			{
				CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("打开文件出错：") + ex.Message);
				return;
			}
			// Only the first saved sample set is loaded, and only when CheckData returns true for
			// it; an empty list returns without a message.
			if (realTimeDataSave == null || realTimeDataSave.saveSampData?.Count <= 0 || !realTimeDataSave.saveSampData[0].CheckData())
			{
				return;
			}
			ViewHelper.LeftMenu?.VirtualClick("ConOscillogramConfig", check: true);
			OscillogramConfig.ConOscillogramViewModel.Instance.LoadSampleData(realTimeDataSave.saveSampData[0]);
		}
		else if (lowerFile.EndsWith("svm"))
		{
			SampConfigAndData sampConfigAndData = XmlHelper.LoadXml<SampConfigAndData>(file);
			if (sampConfigAndData == null)
			{
				return;
			}
			// For SampConfigAndData a true CheckData result means the data is rejected, the
			// reverse of the real-time test above.
			if (sampConfigAndData.CheckData())
			{
				CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
				return;
			}
			ViewHelper.LeftMenu?.VirtualClick("ConOscillSingleConfig", check: true);
			ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance.LoadSampleData(sampConfigAndData);
		}
		else if (lowerFile.EndsWith("svp"))
		{
			SampData sampData = XmlHelper.LoadXml<SampData>(file);
			// Single-curve data is rejected when it fails to load or when IsDataZone reports true.
			if (sampData == null || sampData.IsDataZone())
			{
				CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
				return;
			}
			ViewHelper.LeftMenu?.VirtualClick("MechanicalPropertieConfig", check: true);
			HarmoniousConfig.MechanicalPropertieViewModel.Instance.LoadSampleData(sampData);
		}
		else if (lowerFile.EndsWith("svo"))
		{
			// The project opens the .svo file itself, and the parameter screen is then shown and
			// checked.
			ProjectManager.Instance.CurrentProject.OpenFile(file);
			ViewHelper.LeftMenu?.VirtualClick("ParamConfigAll", check: true);
		}
		OfflinePath = new FileInfo(file).Name;
	}

	/// <summary>
	/// Writes the whole session to one .spro file: the open titles of the center and right panes,
	/// the axis type cast to an int as Ver, the parameter group, and the saved data of the three
	/// chart view models.
	/// </summary>
	private void SavePrj()
	{
		if (ProjectManager.Instance.CurrentProject == null)
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("暂无可保存文件"));
			return;
		}
		SaveFileDialog saveFileDialog = new SaveFileDialog();
		saveFileDialog.Filter = "SPRO|*.spro";
		saveFileDialog.Title = "Save";
		bool? result = saveFileDialog.ShowDialog();
		if (result.GetValueOrDefault() && result.HasValue)
		{
			ServoDatas servoDatas = new ServoDatas
			{
				Titles = new ServoDatas.OpenedTitles()
			};
			// The null-conditional reads can leave a part null; OpenSproFile checks Titles and
			// each chart part for null before using them.
			servoDatas.Titles.CenterTitles = ViewHelper.CenterDoc?.GetAllOpenedTitles();
			servoDatas.Titles.RightTitles = ViewHelper.RightDoc?.GetAllOpenedTitles();
			servoDatas.Ver = (int)ProjectManager.Instance.CurrentProject.ServoAxisType;
			servoDatas.PgroupData = ProjectManager.Instance.CurrentProject.GetSaveData();
			servoDatas.MechanicalSampData = HarmoniousConfig.MechanicalPropertieViewModel.Instance?.GetSaveData();
			servoDatas.SampData = ServoView.ViewModel.OscillogramConfig.ConOscSingleViewModel.Instance?.GetSaveData();
			servoDatas.RealTimeData = OscillogramConfig.ConOscillogramViewModel.Instance?.GetSaveData();
			servoDatas.SaveFile(saveFileDialog.FileName);
			// The success message follows SaveFile, and an exception from SaveFile is not caught
			// in this method.
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("保存成功！"));
		}
	}

	/// <summary>
	/// Save As opens the same dialog and writes the same content as SavePrj.
	/// </summary>
	private void SaveAs()
	{
		SavePrj();
	}

	/// <summary>
	/// Closes the center screens while the project still exists, then closes the project and raises
	/// HasPrj so bindings on it update; OfflinePath is cleared last.
	/// </summary>
	private void CloseProject()
	{
		ViewHelper.CenterDoc?.CloseAllScreens();
		ProjectManager.Instance.CloseCurrent();
		RaisePropertyChanged("HasPrj");
		OfflinePath = string.Empty;
	}

	internal void OpenHelpDocument()
	{
		OpenPage("HelpDoc");
	}

	/// <summary>
	/// Only when the connection dialog is accepted and a project is running does it stop enable on
	/// the drive and re-check project states; otherwise nothing changes.
	/// </summary>
	private void ConfigCommunicate()
	{
		bool? result = new ServoView.View.SerialConnConfig.MainConnectView().ShowDialogWithOwner();
		if ((result.GetValueOrDefault() && result.HasValue) && (ProjectManager.Instance.CurrentProject?.IsRunning ?? false))
		{
			ProjectManager.Instance.CurrentProject.StopEnable();
			ProjectManager.Instance.CheckStates();
		}
	}

	/// <summary>
	/// Runs its work through the application dispatcher so the bound collection changes on the UI
	/// thread, whichever thread raises the events; with no Application it does nothing. The index
	/// goes to -1 through the setter before the refill, then the project's current station number
	/// is written to the backing field directly, so UpdateCurrent is not called for the station the
	/// project already holds.
	/// </summary>
	private void UpdateDevice(object sender, EventArgs e)
	{
		Application.Current?.Dispatcher.Invoke(delegate
		{
			ServoItems.Clear();
			ServoItemIndex = -1;
			foreach (StationConfig stationConfig in ProjectManager.Instance.GetStationConfigs())
			{
				ServoItems.Add(stationConfig);
			}
			RaisePropertyChanged("ServoItems");
			_servoIndex = ProjectManager.Instance.CurrentStationNo;
			RaisePropertyChanged("ServoItemIndex");
			UpdateStates();
		});
	}

	/// <summary>
	/// IsConnected is false with no project, and IsErr is true only when a current state exists and
	/// reports an error, so a null States or Current gives false.
	/// </summary>
	public void UpdateStates()
	{
		Application.Current?.Dispatcher.Invoke(ApplyStates);
		void ApplyStates()
		{
			IsConnected = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
			RaisePropertyChanged("IsConnected");
			IsErr = ProjectManager.Instance.States?.Current?.IsError == true;
			RaisePropertyChanged("IsErr");
		}
	}

	/// <summary>
	/// Maps a page name from OpenPageCommand or OpenHelpDocument to a modal dialog or an action;
	/// names not listed fall through and nothing happens.
	/// </summary>
	private void OpenPage(string s)
	{
		switch (s)
		{
		case "Calc":
			System.Diagnostics.Process.Start("calc");
			break;
		case "ParamCompare":
			new ServoView.View.ParamConfig.ParamCompareWindow().ShowDialogWithOwner();
			break;
		case "ElecGearRatioCalc":
			new ServoView.View.SerialConnConfig.ElectronicGearRatioCalc().ShowDialogWithOwner();
			break;
		case "ClearMultiLaps":
			PosClear();
			break;
		case "ZeroMark":
			ZeroCalibration();
			break;
		case "FastDownload":
			FastDownload();
			break;
		case "MotorSelect":
			new ServoView.View.MotorSelection.MotorMain().ShowDialogWithOwner();
			break;
		case "GainAdjust":
			GainAdjust();
			break;
		case "HelpDoc":
		{
			// The help path combines the application base directory, a help folder and the file
			// name from resources. A missing file is skipped silently, and UseShellExecute lets
			// the shell open it with its associated program.
			string helpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help", Servo.Resources.Properties.Resources.HelpDocName);
			if (File.Exists(helpPath))
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(helpPath)
				{
					UseShellExecute = true
				});
			}
			break;
		}
		case "Version":
			new ServoView.View.AboutWin().ShowDialogWithOwner();
			break;
		case "FastWrite":
			new FastWrite().ShowDialogWithOwner();
			break;
		case "Upgrade":
			new ServoView.View.Tools.UpgradeView().ShowDialogWithOwner();
			break;
		case "CurveFitting":
			new ServoView.View.HarmoniousConfig.CurveFitting().ShowDialogWithOwner();
			break;
		case "DeveloperMode":
			new ServoView.View.Controls.DeveloperLogin().ShowDialogWithOwner();
			break;
		}
	}

	/// <summary>
	/// Requires a running project, then turns the result of JudgeEnterAutoTuneForm into a message
	/// or the auto-gain dialog. Successful and NoConnect both open the dialog, and a code with no
	/// case here, such as OldVersion, shows nothing.
	/// </summary>
	private void GainAdjust()
	{
		if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
			return;
		}
		switch (JudgeEnterAutoTuneForm())
		{
		case ReturnCode.HardwarVersionNo:
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("该系列机型不支持自整定功能！"));
			break;
		case ReturnCode.NeedEnableDeviceOff:
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭使能！"));
			break;
		case ReturnCode.NeedAlarnClear:
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先清除报警！"));
			break;
		case ReturnCode.NeedRTVibraSuppressionOff:
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭快速调整！"));
			break;
		case ReturnCode.Successful:
		case ReturnCode.NoConnect:
			new ServoView.View.HarmoniousConfig.AutoGainAdjust().ShowDialogWithOwner();
			break;
		}
	}

	/// <summary>
	/// Checks in order connection, hardware series and serial, enable state, alarm and firmware
	/// range, and returns the first code that applies. Firmware is parsed as hexadecimal into
	/// Int16: with 360A = 13834 and 361B = 13851, version 3610 (13840) gives Successful, 3600
	/// (13824) gives OldVersion and 3620 (13856) gives NoConnect. A non-hex string or a value above
	/// 7FFF makes Convert.ToInt16 throw.
	/// </summary>
	private ReturnCode JudgeEnterAutoTuneForm()
	{
		if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
		{
			return ReturnCode.NoConnect;
		}
		DeviceInfo deviceInfo = ProjectManager.Instance.CurrentProject.DeviceInfo;
		if (deviceInfo.Servoseries < 51 && deviceInfo.SerialNo == 49)
		{
			return ReturnCode.HardwarVersionNo;
		}
		if (ProjectManager.Instance.States.Current.IsRun)
		{
			return ReturnCode.NeedEnableDeviceOff;
		}
		if (ProjectManager.Instance.States.Current.IsError)
		{
			return ReturnCode.NeedAlarnClear;
		}
		if (Convert.ToInt16(deviceInfo.Firmversion, 16) < Convert.ToInt16("360A", 16))
		{
			return ReturnCode.OldVersion;
		}
		if (Convert.ToInt16(deviceInfo.Firmversion, 16) >= Convert.ToInt16("361B", 16))
		{
			return ReturnCode.NoConnect;
		}
		return ReturnCode.Successful;
	}

	/// <summary>
	/// AlarmShow, OpenMonitor and OpenFreeMonitor switch the right pane to screens registered in
	/// Models under the same names.
	/// </summary>
	private void AlarmShow()
	{
		ViewHelper.RightDoc.SwitchScreen("ErrAlarmConfig");
	}

	private void OpenMonitor()
	{
		ViewHelper.RightDoc.SwitchScreen("MonitorPanel");
	}

	private void OpenFreeMonitor()
	{
		ViewHelper.RightDoc.SwitchScreen("FreeMonitorPanel");
	}

	/// <summary>
	/// Refuses while any axis of the current station is enabled, then asks for confirmation and
	/// calls WriteSingle with 8454 and 1 for each chosen axis.
	/// </summary>
	private void PosClear()
	{
		if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
		{
			return;
		}
		List<byte> axisBytes = ProjectManager.Instance.CurrentProject.GetAxisBytes();
		byte currentStaNo = ProjectManager.Instance.CurrentStationNo;
		// Each axis byte is checked through the States indexer together with the current station
		// number.
		if (axisBytes.Exists((byte s) => ProjectManager.Instance.States[currentStaNo, (Servo.BaseTool.Enum.ServoAxis)s].IsRun))
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭使能！"));
			return;
		}
		bool? result = CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("是否确定清除？"), "", MessageBoxButton.YesNo);
		if (!result.GetValueOrDefault() || !result.HasValue)
		{
			return;
		}
		// A list of other than exactly one axis, including an empty one, goes to the selection
		// form; a single axis is used without asking.
		if (axisBytes.Count != 1)
		{
			AxisCheckForm axisCheckForm = new AxisCheckForm(axisBytes);
			axisCheckForm.SetDescription(LanguageManager.Instance.GetResoucesString("请选择清除多圈圈数的站号："));
			result = axisCheckForm.ShowDialogWithOwner();
			if (!result.GetValueOrDefault() || !result.HasValue)
			{
				return;
			}
			axisBytes = axisCheckForm.SelectedSlave;
		}
		try
		{
			// Writes go one axis at a time, so if one throws, earlier axes have already been
			// written and later ones are skipped; the error is logged and a failure message shown.
			axisBytes.ForEach(delegate(byte s)
			{
				ProjectManager.Instance.CurrentProject.WriteSingle(s, 8454, 1);
			});
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("清除多圈圈数成功。"));
		}
		catch (Exception ex)
		{
			LogHelper.Error(ex);
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("清除多圈圈数失败。"));
		}
	}

	/// <summary>
	/// Follows the same checks, confirmation and axis selection as PosClear but writes the value 3,
	/// and a failure is shown without being logged.
	/// </summary>
	private void ZeroCalibration()
	{
		if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
		{
			return;
		}
		List<byte> axisBytes = ProjectManager.Instance.CurrentProject.GetAxisBytes();
		byte currentStaNo = ProjectManager.Instance.CurrentStationNo;
		if (axisBytes.Exists((byte s) => ProjectManager.Instance.States[currentStaNo, (Servo.BaseTool.Enum.ServoAxis)s].IsRun))
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭使能！"));
			return;
		}
		bool? result = CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("是否确认当前位置为零点？"), "", MessageBoxButton.YesNo);
		if (!result.GetValueOrDefault() || !result.HasValue)
		{
			return;
		}
		if (axisBytes.Count != 1)
		{
			AxisCheckForm axisCheckForm = new AxisCheckForm(axisBytes);
			axisCheckForm.SetDescription(LanguageManager.Instance.GetResoucesString("请选择零点标定的站号："));
			result = axisCheckForm.ShowDialogWithOwner();
			if (!result.GetValueOrDefault() || !result.HasValue)
			{
				return;
			}
			axisBytes = axisCheckForm.SelectedSlave;
		}
		try
		{
			axisBytes.ForEach(delegate(byte s)
			{
				ProjectManager.Instance.CurrentProject.WriteSingle(s, 8454, 3);
			});
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("零点标定成功。"));
		}
		catch (Exception)
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("零点标定失败。"));
		}
	}

	/// <summary>
	/// Downloads an .svo parameter file to the connected drive while a progress window steps
	/// through the values 10, 20, 40, 60, 80 and 100.
	/// </summary>
	private void FastDownload()
	{
		if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
		{
			return;
		}
		OpenFileDialog openFileDialog = new OpenFileDialog
		{
			Filter = "SVO|*.svo"
		};
		bool? result = openFileDialog.ShowDialog();
		if (!result.GetValueOrDefault() || !result.HasValue)
		{
			return;
		}
		string fileName = openFileDialog.FileName.SafePath();
		if (fileName == null)
		{
			return;
		}
		ProgressBarView pbv = new ProgressBarView();
		pbv.Show();
		Action<string, int> action = delegate(string des, int val)
		{
			pbv.SetDexAndProgressBar(des, val);
		};
		action(LanguageManager.Instance.GetResoucesString("初始化下载所需信息"), 10);
		SaveSevroPgroupData saveSevroPgroupData = XmlHelper.LoadXml<SaveSevroPgroupData>(fileName);
		// This check runs before the try block, so the progress window is closed here by hand.
		// After it, the finally block closes the window on every path, including the early return
		// on a model mismatch.
		if (saveSevroPgroupData == null)
		{
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("当前软件伺服类型无法打开该文件"));
			pbv.Close();
			return;
		}
		try
		{
			// Two specific drive model strings in the file are replaced by other model strings
			// before the model check and the parameter load.
			if (saveSevroPgroupData.SevroSerial == "DS5K-411P0-PTA")
			{
				saveSevroPgroupData.SevroSerial = "DS5K1-411P0-PTA";
			}
			if (saveSevroPgroupData.SevroSerial == "DS5K-415P0-PTA")
			{
				saveSevroPgroupData.SevroSerial = "DS5K1-415P0-PTA";
			}
			action(LanguageManager.Instance.GetResoucesString("机型检查中"), 20);
			if (!CheckSerialAndMotor(saveSevroPgroupData, out var _))
			{
				return;
			}
			action(LanguageManager.Instance.GetResoucesString("参数转化与准备中"), 40);
			// Parameters load with request: true, and the entries returned by LoadModifiedParams
			// are then written to the drive through WriteInfos.
			ProjectManager.Instance.CurrentProject.LoadParams(saveSevroPgroupData, request: true);
			action(LanguageManager.Instance.GetResoucesString("开始构建下载内容"), 60);
			pbv.Title = $"{LanguageManager.Instance.GetResoucesString("驱动器型号：")}{saveSevroPgroupData.SevroSerial}-{LanguageManager.Instance.GetResoucesString("电机型号：")}{saveSevroPgroupData.MotorType}{LanguageManager.Instance.GetResoucesString("版本：")}{saveSevroPgroupData.FileVersion}";
			action(LanguageManager.Instance.GetResoucesString("参数文件下载中"), 80);
			List<CompareWirteEntity> compareInfos = ProjectManager.Instance.CurrentProject.LoadModifiedParams();
			ProjectManager.Instance.CurrentProject.WriteInfos(compareInfos);
			// When IsDS5CToDS5C1 is true for the file, an extra notice appears before the
			// completion message.
			if (ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5CToDS5C1(saveSevroPgroupData))
			{
				CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("若使用探针功能，请重新设置P5-62和P5-63"));
			}
			action(LanguageManager.Instance.GetResoucesString("参数文件下载完成"), 100);
			CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("参数文件下载完成"));
			ServoView.ViewModel.Controls.ParamViewModel.Instance.Search("");
		}
		catch (Exception ex)
		{
			// Any exception during the download is shown as its raw message.
			CustomView.Message.Show(ex.Message);
		}
		finally
		{
			pbv.Close();
		}
	}

	/// <summary>
	/// Returns false and shows a message when the connected drive's series type, serial number or
	/// SerialNo differs from the file; a SerialNo of 0 in the file skips that last test. Example: a
	/// connected SerialNo 5 passes against file value 0 and fails against 6. With no running
	/// project it returns true.
	/// </summary>
	private bool CheckSerialAndMotor(SaveSevroPgroupData sspd, out bool isFilter)
	{
		isFilter = false;
		if (ProjectManager.Instance.CurrentProject.IsRunning)
		{
			DeviceInfo deviceInfo = ProjectManager.Instance.CurrentProject.DeviceInfo;
			string message = string.Empty;
			bool hasDash;
			bool isSameType = deviceInfo.IsSameSerialType(sspd.SevroSerial, out hasDash);
			bool isSameNum = deviceInfo.IsSameSerialNum(sspd.ServoSerialNum);
			if (!isSameType || !isSameNum || (deviceInfo.SerialNo != sspd.ServoSerialNo && sspd.ServoSerialNo != 0))
			{
				message += $"{LanguageManager.Instance.GetResoucesString("本次打开工程的驱动器型号与此时连接的型号不同")}{'\n'}";
			}
			if (!string.IsNullOrEmpty(message))
			{
				CustomView.Message.Show(message);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Does nothing offline; otherwise it asks with an OK/Cancel warning and on OK calls
	/// SoftStaringServo(true).
	/// </summary>
	private void SoftRestart()
	{
		if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
		{
			return;
		}
		bool? result = CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("是否进行软复位?"), Servo.Resources.Properties.Resources.WarnTip, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
		if (result.GetValueOrDefault() && result.HasValue)
		{
			TuningConfiguration.SoftStaringServo(true);
		}
	}
}
