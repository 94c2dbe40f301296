/*
 * Drives two servo setup screens through register and parameter reads and writes on the current
 * project. InductanceIdentifyViewModel runs resistance identification and then inductance
 * identification on a background task. It saves PA-02.0 and writes 0 to it, starts each stage with
 * fixed register writes, and polls a status register every 100 ms until that stage's two-bit state
 * reaches 3. It then polls the result registers and restores PA-02.0. ContentEnabled doubles as
 * the cancel signal: StopAll sets it true, and each polling loop returns once it sees that.
 * MotorDirectionViewModel shows parameter P0-05 as two mutually exclusive check boxes and writes
 * each change back.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Common;
using Servo.Project.Utility;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ServoView.ViewModel.ParamConfig
{
    /// <summary>
    /// 电阻电感辨识
    /// </summary>
    public class InductanceIdentifyViewModel : BaseViewModel
    {
        /// <summary>
        /// 辨识时写入驱动器的参数
        /// </summary>
        public ObservableCollection<ShowMotorInfo> Parameters { get; set; } = new ObservableCollection<ShowMotorInfo>();

        /// <summary>
        /// 辨识结果
        /// </summary>
        public ObservableCollection<ShowMotorInfo> Parameters2 { get; set; } = new ObservableCollection<ShowMotorInfo>();

        /// <summary>
        /// 内容是否可用
        /// </summary>
        private bool _enabled;
        /// <summary>
        /// Besides enabling the inputs, this is the cancel flag for a running identification:
        /// IdentifyInternal sets it false at start, and its loops return as soon as StopAll or the
        /// cleanup set it back to true.
        /// </summary>
        public bool ContentEnabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 等待图标是否显示
        /// </summary>
        private Visibility _showWaitIcon = Visibility.Collapsed;
        /// <summary>
        /// 等待图标是否显示
        /// </summary>
        public Visibility ShowWait
        {
            get => _showWaitIcon;
            set
            {
                _showWaitIcon = value;
                RaisePropertyChanged();
            }
        }

        private string _tip;
        /// <summary>
        /// IdentifyInternal writes _tip directly from the worker thread and then raises the change
        /// for this property on the dispatcher, so bindings are notified on the UI thread.
        /// </summary>
        public string ShowStateTip
        {
            get => _tip;
            set
            {
                _tip = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Last raw value of status register 7948, refreshed by CheckFlag; each identification
        /// stage reads its own two bits from it.
        /// </summary>
        private short _readFlag = 0;

        /// <summary>
        /// Holds PA-02.0 as read before identification; _pa020Saved marks that it still has to be
        /// written back by RestorePa020.
        /// </summary>
        private ServoParaVal _savedPa020;
        private bool _pa020Saved;

        /// <summary>
        /// 辨识命令
        /// </summary>
        public ICommand IdentifyCommand
        {
            get
            {
                // A new RelayCommand is built on every get, so each binding read gets its own
                // instance.
                return new RelayCommand(Identify);
            }
        }

        /// <summary>
        /// 停止辨识命令
        /// </summary>
        public ICommand StopIdentifyCommand { get => new RelayCommand(StopAll); }


        /// <summary>
        /// Fills the five write parameters with their default values and the three read-only result
        /// rows. StartInductanceIdentify relies on this order and count, and the result code writes
        /// to Parameters2 by index 0, 1 and 2.
        /// </summary>
        public InductanceIdentifyViewModel()
        {
            ShowWait = Visibility.Collapsed;
            ContentEnabled = true;
            Parameters.Clear();
            Parameters.Add(new ShowMotorInfo(null, false) { Name = "转矩电流指令的直流偏置", Unit = "%", ShowValue = "60" });
            Parameters.Add(new ShowMotorInfo(null, false) { Name = "D轴电流 ld 的高频信号的幅值", Unit = "%", ShowValue = "3" });
            Parameters.Add(new ShowMotorInfo(null, false) { Name = "Q轴电流 lq 的高频信号的幅值", Unit = "%", ShowValue = "3" }); 
            Parameters.Add(new ShowMotorInfo(null, false) { Name = "D轴电流 ld 的高频信号的起始频率", Unit = "Hz", ShowValue = "550" });
            Parameters.Add(new ShowMotorInfo(null, false) { Name = "Q轴电流 lg 的高频信号的起始频率", Unit = "Hz", ShowValue = "600" });

            Parameters2.Clear();
            Parameters2.Add(new ShowMotorInfo(null, false) { Name = "电机电阻辨识结果", Unit = "mΩ", ShowValue = "0", IsReadOnly = true });
            Parameters2.Add(new ShowMotorInfo(null, false) { Name = "电机D轴电感Ld辨识结果", Unit = "mH", ShowValue = "0", IsReadOnly = true });
            Parameters2.Add(new ShowMotorInfo(null, false) { Name = "电机Q轴电感Lq辨识结果", Unit = "mH", ShowValue = "0", IsReadOnly = true });
        }

        private void CheckFlag()
        {
            // Reads one register and keeps element 0; the polling loops call this on each pass
            // before masking.
            _readFlag = ProjectManager.Instance.CurrentProject.ReadVals((ushort)7948, (ushort)1)[0];
        }

        private void RestorePa020()
        {
            // The flag is cleared before the write, so a failed write is reported once and not
            // tried again on a later call.
            if (!_pa020Saved) return;
            _pa020Saved = false;
            try
            {
                ProjectManager.Instance.CurrentProject?.WriteSingle(_savedPa020, true);
            }
            catch (Exception ex)
            {
                Message.Show(ex.Message);
            }
        }

        public void InitData()
        {
            // Each InitData needs a matching DisposeData; calling InitData twice adds the handler
            // twice.
            ServoEvents.PrjStatesChanged += CheckStopAll;
        }

        public void DisposeData()
        {
            ServoEvents.PrjStatesChanged -= CheckStopAll;
            // Stopping on dispose clears the start registers and sets ContentEnabled back to true,
            // so a still-running worker loop returns on its next pass.
            StopAll();
        }

        private void CheckStopAll(object sender, EventArgs e)
        {
            // Any project state change that reports an error aborts identification via StopAll,
            // which also ends the worker's polling loops.
            if (ProjectManager.Instance.States?.Current?.IsError == true)
                StopAll();
        }

        /// <summary>
        /// 启动电阻辨识
        /// </summary>
        private void StartResistanceIdentify()
        {
            // Register 8468 is written 1, register 8453 is written 1, then 8468 is written 2, with
            // 100 ms after each write; StopAll later writes 0 to these same registers.
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8468, (short)1);
            Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8453, (short)1);
            Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8468, (short)2);
            Thread.Sleep(100);
        }

        /// <summary>
        /// 停止电阻辨识
        /// </summary>
        private void StopResistanceIdentify()
        {
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8468, (short)0);
        }

        /// <summary>
        /// 启动电感辨识
        /// </summary>
        private void StartInductanceIdentify()
        {
            /*设置板卡的参数索引*/
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)2816, (short)6);
            // Sized for the five entries the constructor adds. ushort.Parse throws on text that is
            // not a number or is outside 0 to 65535; Identify catches that, stops everything and
            // shows the message.
            ushort[] sendVal = new ushort[5];
            for (int i = 0; i < Parameters.Count; i++)
            {
                sendVal[i] = ushort.Parse(Parameters[i].ShowValue);
            }

            // The five values are sent as one block starting at register 2824, after 6 is written
            // to 2816 above.
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)2824, sendVal);
            Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8469, (short)1);
            Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8453, (short)1);
            Thread.Sleep(100);
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8469, (short)2);
            Thread.Sleep(100);
        }

        private void StopInductanceIdentify()
        {
            ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8469, (short)0);
        }

        private void StopAll()
        {
            try
            {
                if (ProjectManager.Instance.CurrentProject == null) return;
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8453, (short)0);
                Thread.Sleep(100);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8468, (short)0);
                Thread.Sleep(100);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)8469, (short)0);
            }
            finally
            {
                // Runs even when CurrentProject is null or a write throws, so the UI is always
                // re-enabled. Setting ContentEnabled true here is also what stops the polling
                // loops.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    ShowWait = Visibility.Collapsed;
                    ContentEnabled = true;
                });
            }
        }

        /// <summary>
        /// 电阻电感辨识
        /// </summary>
        private void Identify()
        {
            // Runs on a pool thread so the Thread.Sleep pauses and register polling do not block
            // the UI; UI-bound properties are changed through the dispatcher.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    IdentifyInternal();
                }
                catch (Exception ex)
                {
                    try
                    {
                        // StopAll sits in a try with Message.Show in the finally, so the original
                        // error is still shown if stopping also fails.
                        StopAll();
                    }
                    finally
                    {
                        Message.Show(ex.Message);
                    }
                }
                finally
                {
                    // After a normal run IdentifyInternal has already cleared _pa020Saved, so this
                    // only writes PA-02.0 back after an early return or an exception.
                    RestorePa020();
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        ShowWait = Visibility.Collapsed;
                        ContentEnabled = true;
                    });
                }
            });
        }

        /// <summary>
        /// 电阻电感辨识的具体操作逻辑
        /// </summary>
        private void IdentifyInternal()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            // Without a BB state the run returns silently; the finally in Identify still hides the
            // wait icon.
            if (ProjectManager.Instance.States.Current?.IsBb != true) return;

            Application.Current?.Dispatcher.Invoke(() =>
            {
                ShowWait = Visibility.Visible;
                ContentEnabled = false;
            });
            // Still true here if Application.Current was null, which leaves the UI unchanged, or
            // if a stop raced in; in either case nothing is written.
            if (ContentEnabled) return;

            // The previous PA-02.0 value is saved so that it can be written back once
            // identification ends. It is then forced to 0 before the test starts.
            ServoParaVal paramVal = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PA-02.0"));//记录之前的值
            _savedPa020 = paramVal;
            _pa020Saved = true;
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("PA-02.0", 0), false);
            Thread.Sleep(100);
            StartResistanceIdentify();
            if (ContentEnabled) { StopAll(); return; }
            while (true)
            {
                if (ContentEnabled) return;
                CheckFlag();
                // Takes bits 5 and 6 of the status word: for example 0x0040 gives 2 (start phase)
                // and 0x0060 gives 3, which ends the resistance stage.
                int timer = (_readFlag & 0x60) >> 5;
                if (timer == 0)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识未启动");
                }
                else if (timer == 1)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识初始化阶段");
                }
                else if (timer == 2)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识启动阶段");
                }
                else if (timer == 3)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识完成结束");
                    break;
                }
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    RaisePropertyChanged(nameof(ShowStateTip));
                });
                Thread.Sleep(100);
            }
            // Reached only on state 3; an early return above leaves stopping to StopAll.
            StopResistanceIdentify();
            if (ContentEnabled) return;
            StartInductanceIdentify();
            if (ContentEnabled) { StopAll(); return; }
            while (true)
            {
                if (ContentEnabled) return;
                CheckFlag();
                // Inductance progress uses bits 7 and 8: for example 0x0100 gives 2 and 0x0180
                // gives 3.
                int timer = (_readFlag & 0x180) >> 7;
                if (timer == 0)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识未启动");
                }
                else if (timer == 1)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识初始化阶段");
                }
                else if (timer == 2)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识启动阶段");
                }
                else if (timer == 3)
                {
                    _tip = LanguageManager.Instance.GetResoucesString("辨识完成结束");
                    break;
                }
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    RaisePropertyChanged(nameof(ShowStateTip));
                });
                Thread.Sleep(100);
            }
            StopInductanceIdentify();
            // Up to 50 reads 100 ms apart, about 5 seconds. Results count only when all three
            // registers are nonzero. If that never happens, nothing is shown and PA-02.0 is still
            // restored below.
            for (int i = 0; i < 50; i++)
            {
                if (ContentEnabled) return;
                short[] rs = ProjectManager.Instance.CurrentProject.ReadVals((ushort)5146, (ushort)3);
                if (!rs.Any(x => x == 0))
                {
                    // Raw values are read as unsigned and scaled by 0.01, so a raw 1234 becomes
                    // "12.34" mH; resistance is shown unscaled in mΩ.
                    string ld = ((ushort)rs[1] * 0.01).ToString("N2");
                    string lq = ((ushort)rs[2] * 0.01).ToString("N2");
                    Message.Show($"{LanguageManager.Instance.GetResoucesString("电机电阻辨识结果")}:{(ushort)rs[0]} mΩ \r\n{LanguageManager.Instance.GetResoucesString("电机D轴电感Ld辨识结果")}:{ld} mH \r\n{LanguageManager.Instance.GetResoucesString("电机Q轴电感Lq辨识结果")}:{lq} mH \r\n");
                    Parameters2[0].ShowValue = ((ushort)rs[0]).ToString();
                    Parameters2[1].ShowValue = ld;
                    Parameters2[2].ShowValue = lq;
                    break;
                }
                else
                    Thread.Sleep(100);
            }
            // This is reached only when neither loop was abandoned. After an aborted run, the
            // finally block in Identify restores PA-02.0 instead.
            ProjectManager.Instance.CurrentProject.WriteSingle(paramVal, true);//恢复之前的值
            _pa020Saved = false;
        }
    }

    /// <summary>
    /// Both properties write P0-05 on every set, including sets made by ReadData after parameters
    /// load.
    /// </summary>
    public class MotorDirectionViewModel : BaseViewModel
    {



        private bool _forwardCheck;
        /// <summary>
        /// 正转
        /// </summary>
        public bool ForwardCheck
        {
            get => _forwardCheck;
            // Setting true also clears ReverseCheck, whose setter writes 0. Then this setter
            // writes again, so checking forward writes P0-05 = 0 twice.
            set
            {
                _forwardCheck = value;
                RaisePropertyChanged();
                if (value)
                    ReverseCheck = false;
                WriteData();
            }
        }

        private bool _reverseCheck;
        /// <summary>
        /// 反转
        /// </summary>
        public bool ReverseCheck
        {
            get => _reverseCheck;
            // Mirror of ForwardCheck: checking reverse clears ForwardCheck, which writes 0, and
            // then this setter writes 1, so the final value written is 1.
            set
            {
                _reverseCheck = value;
                RaisePropertyChanged();
                if (value)
                    ForwardCheck = false;
                WriteData();
            }
        }

        private void ReadData(object s, EventArgs e)
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
            ServoParaVal sv = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P0-05"));
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // A value of 1 means reverse; any other value shows forward. The setter then
                // writes the same value back to the drive.
                if (sv.Value == 1)
                {
                    ReverseCheck = true;
                }
                else
                {
                    ForwardCheck = true;
                }
            });
        }

        /// <summary>
        /// 写入数据到电机
        /// </summary>
        private void WriteData()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
            // Reverse checked writes 1; otherwise 0, which includes the case where both boxes are
            // cleared.
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-05", ReverseCheck ? 1 : 0), true);
        }

        public void InitData()
        {
            // Loads the current direction at once, then again each time ServoEvents.ParamsLoaded
            // fires, until DisposeData unsubscribes.
            ReadData(null, null);
            ServoEvents.ParamsLoaded += ReadData;
        }

        public void DisposeData()
        {
            ServoEvents.ParamsLoaded -= ReadData;
        }
    }
}
