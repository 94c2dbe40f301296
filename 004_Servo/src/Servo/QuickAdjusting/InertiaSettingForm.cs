/*
 * Runs the inertia step of quick tuning on a servo drive, either by automatic identification or by
 * writing a value the user sets by hand. The button handler checks the inputs and writes the
 * maximum speed to P2-17. Manual mode then writes P0-07 directly. Identification mode writes its
 * parameters, enters tuning mode and starts a worker thread that polls the drive's state. On
 * success the worker sets the static _update07 flag, and timer1, ticking on the UI thread, picks
 * it up and reads back the identified P0-07. The ChangeEnableState event tells the host when the
 * operation ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using Servo.AutomaticTuning;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using SFCModule.Utility;

namespace Servo.QuickAdjusting
{
    public partial class InertiaSettingForm : UserControl
    {
        /// <summary>
        /// Backing delegate for ChangeEnableState. It is raised from the UI thread in the manual
        /// path and from the worker thread in SelftuningModeOne, so handlers may run on either
        /// thread.
        /// </summary>
        private CommonLib.Action ep;

        public event CommonLib.Action ChangeEnableState
        {
            add
            {
                // Lock-free subscribe. The combined delegate is stored only if ep still equals the
                // snapshot; otherwise the loop retries with the value another thread stored. The
                // remove accessor below uses the same pattern.
                CommonLib.Action actionx = ep;
                CommonLib.Action action;
                do
                {
                    action = actionx;
                    var action2 = (CommonLib.Action)Delegate.Combine(action, value);
                    actionx = Interlocked.CompareExchange(ref ep, action2, action);
                } while (actionx != action);
            }
            remove
            {
                CommonLib.Action actionx = ep;
                CommonLib.Action action;
                do
                {
                    action = actionx;
                    var action2 = (CommonLib.Action)Delegate.Remove(action, value);
                    actionx = Interlocked.CompareExchange(ref ep, action2, action);
                } while (actionx != action);
            }
        }

        /// <summary>
        /// Holds P2-01.0. It is read before identification and written back in UpdataP0_07 on older
        /// firmware when its Value is non-zero.
        /// </summary>
        private readonly ServoParaVal P2_01_0 = new ServoParaVal("P2-01.0", 0);

        /// <summary>
        /// Re-entry guard for the button. Every failure path and every finished operation resets it
        /// to false.
        /// </summary>
        public bool IsInertialMode;

        /// <summary>
        /// When true on firmware after 364F, the travel limits are not written before
        /// identification.
        /// </summary>
        private bool _isManualConfig;
        private int _pn;
        private int _pp;
        /// <summary>
        /// These fields are static, so all instances of the form share one worker thread and one
        /// set of result flags.
        /// </summary>
        private static string _tuneresult;
        private static bool _threadFlag;
        private static Thread _thread;
        private static bool _update07;

        public InertiaSettingForm()
        {
            InitializeComponent();
        }

        #region  Load and ChangeIndex

        private void InertiaSettingForm_Load(object sender, EventArgs e)
        {
            // With the port closed, the combo stays empty and no device read happens.
            if (!ServoProject.SerialPortState) return;

            // Setting SelectedIndex to 0 inside fires cmbInertiaModel_SelectedIndexChanged, so
            // loading also reads the current value from the drive.
            InitcmbInertiaModel(cmbInertiaModel);
            highSpeedtext.Text = ConfigurationLimit.MaxSpeed();
        }

        private void cmbInertiaModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            RealParaItem var_p2_17 = ServoProject.BackgroundProject.AllParas.FindParam("P2-18");
            RealParaItem var_p1_07 = ServoProject.BackgroundProject.AllParas.FindParam("P0-07");

            // Writes the Modbus address of P2-18 to 0x2E04, then reads one word back from 0x1F09.
            // That word is converted by P2-18's signedness.
            ElbeLia.ModbusComm.WriteWords(0x2E04, new [] {(short)var_p2_17.ModbusAddress});

            short[] response = new short[1];
            ElbeLia.ModbusComm.ReadWords(0x1F09, response, null);

            int value = ReadwriteOperation.TypeConversion(response[0], var_p2_17.IsUnsigned);
            // Index 1 (manual) bounds the control by P0-07's range, and any other index by P2-18's
            // range. Maximum and Minimum are set before Value so the new value is not rejected by
            // the old bounds.
            numerUDInertia.Maximum = (decimal)(cmbInertiaModel.SelectedIndex == 1 ? var_p1_07.Max : var_p2_17.Max);
            numerUDInertia.Minimum = (decimal)(cmbInertiaModel.SelectedIndex == 1 ? var_p1_07.Min : var_p2_17.Min);

            label6.Text = cmbInertiaModel.SelectedIndex == 1 ? Lang.Tr("惯量设定：") : Lang.Tr("初始惯量：");
            ServoParaVal pValP1_07 = ServoProject.BackgroundProject.PgroupInfo.Find(item => item.SerialNumber == "P0-07");
            // In manual mode the cached P0-07 value is shown unless it is 0, in which case the
            // device value is used. Example: cached 0 and device 250 gives 250.
            numerUDInertia.Value = (decimal)(cmbInertiaModel.SelectedIndex == 1 ? (pValP1_07.Value != 0 ? pValP1_07.Value : value) : value);
        }

        private void btnInertiaModel_Click(object sender, EventArgs e)
        {
            if (IsInertialMode) return;
            IsInertialMode = true;
            // CheckConfiguration returns true on failure. On success it returns the parsed maximum
            // speed.
            if (CheckConfiguration(numerUDInertia, out int speed)) return;

            ServoComm.Write(new ServoParaVal("P2-17", speed));
            if (CommonLib.Utility.GetCombBoxItemValue(cmbInertiaModel, cmbInertiaModel.Text) == 0)
            {
                try
                {
                    // If identification throws, the guard is cleared so the button can be used
                    // again, and the exception still propagates.
                    InertiaIdentification();
                }
                catch (Exception)
                {
                    IsInertialMode = false;
                    throw;
                }
            }
            if (CommonLib.Utility.GetCombBoxItemValue(cmbInertiaModel, cmbInertiaModel.Text) == 1)
            {
                // Manual path: writes P0-07, reads it back to refresh the cached parameters,
                // disables the group and signals the host.
                ServoComm.Write(new ServoParaVal("P0-07", int.Parse(numerUDInertia.Text)));
                CommonLib.Utility.ShowInfoMsg(Lang.Tr("手动设置完成！"));
                ServoPara.ServoParaVal pval = ServoComm.Read(new ServoParaVal("P0-07", 0));
                ServoInformation.UpdataPara(pval);
                NotifyManager.ModbusRead.Notify(null, null);
                IsInertialMode = false;
                this.groupBox5.Enabled = false;

                if (ep != null)
                    ep();
            }
        }

        #endregion

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread, so UpdataP0_07 can touch controls. The timer stops after the
            // first tick that sees the success flag.
            if (_update07)
            {
                UpdataP0_07();
                _update07 = false;
                timer1.Stop();
            }
            return;
        }

        #region check and write

        // 把这两种模式添加到下拉列表框中
        private void InitcmbInertiaModel(ComboBox a)
        {
            ItemStruct[] tempArrLvModel = new ItemStruct[]
            {
                new ItemStruct(Lang.Tr("惯量辨识"), 0),
                new ItemStruct(Lang.Tr("手动设定"), 1)
            };
            CommonLib.Utility.InitCombox(a, tempArrLvModel);
            // Item values 0 and 1 are what btnInertiaModel_Click compares against to pick
            // identification or manual setting.
            a.SelectedIndex = 0;//设置当前选中第几项
        }

        // 检查名词配置是否出错
        private bool CheckConfiguration(UpDownBase up, out int speed)
        {
            // Each rejection clears IsInertialMode before returning true. The speed comes from
            // highSpeedtext, not from the control passed in: "abc" fails the parse, and "0" parses
            // but is rejected.
            speed = 0;
            if (string.IsNullOrEmpty(up.Text))
            {
                CommonLib.Utility.ShowInfoMsg(label6.Text + "不能为空。");
                numerUDInertia.Value = (decimal)300;
                IsInertialMode = false;
                return true;
            }

            if (!int.TryParse(highSpeedtext.Text, out speed))
            {
                CommonLib.Utility.ShowInfoMsg(Lang.Tr("最高速度设置错误，请重新设置！"));
                IsInertialMode = false;
                return true;
            }
            if (speed == 0)
            {
                CommonLib.Utility.ShowInfoMsg(Lang.Tr("最高速度不能为0，请重新设置！"));
                IsInertialMode = false;
                return true;
            }
            if (!ServoInformation.IsAllowOperating())
            {
                IsInertialMode = false;
                return true;
            }
            return false;
        }

        #endregion

        #region Inertia  identification

        // 进行惯量自动辨识
        private void InertiaIdentification()
        {
            // 验证伺服驱动器是否处于RUN状态， 是否出现故障
            if (!ConfigurationLimit.ServoSelftuningCondition())
            {
                IsInertialMode = false;
                return;
            }

            // 获取P2_01_0的值
            ServoComm.Read(P2_01_0);
            // Order matters here: the speed and initial inertia are written first, then older
            // firmware gets P2-01.0 cleared, and then the drive is soft-started.
            List<ServoParaVal> paraValList = new List<ServoParaVal>
            {
                // 最高速度
                new ServoParaVal("P2-17", int.Parse(highSpeedtext.Text)),
                // 初始惯量
                new ServoParaVal("P2-18", int.Parse(numerUDInertia.Text)),
            };
            ServoComm.Write(paraValList);

            if (!ServoInformation.VersionAfter365C())
                ServoComm.Write(new ServoParaVal("P2-01.0", 0));
            ConfigurationLimit.SoftStaringServo();

            if (!ServoInformation.VersionAfter364F() || !_isManualConfig)
            {
                // SetLimit takes the travel limits stored by GetItinerary by reference.
                ConfigurationLimit.SetLimit(ref _pn, ref _pp);
            }
            else
            {
                // 更改为惯量辨识模式
                if (!ServoInformation.VersionAfter365C())
                    ElbeLia.ModbusComm.WriteWords(0x210B, new short[] { 0x01 });
            }

            ConfigurationLimit.configuration_setting_mode(1);//自动整定：惯量辨识

            Thread.Sleep(100);
            // JudgeStatus returns false after already showing an error and stopping tuning, so
            // this path only notifies the host and disables the group.
            if (!JudgeStatus())
            {
                ep?.Invoke();
                this.groupBox5.Enabled = false;
                return;
            }
            Thread.Sleep(100);
            // The timer is started before the worker thread so that a success flag set by the
            // worker is picked up.
            timer1.Start();
            
            ConfigurationLimit.SetSelftuningMode(_pp, _pn);//启动自整定

            // 具体伺服的处理线程
            _thread = new Thread(SelftuningModeOne);
            _thread.Start();
        }

        // 判断出于整定模式和伺服使能状态
        private bool JudgeStatus()
        {
            RS232Log.RS232_Log("判断整定模式与使能状态\n");
            if (!ConfigurationLimit.ReadStatus())
            {
                // When the mode was entered (ReadStatus false), an enable attempt is made.
                // SetServoEnable returns false on success, which is returned as true.
                return !ConfigurationLimit.SetServoEnable() || ErrorStatus(false);
            }
            else
            {
                // ErrorStatus always returns false, so a true ReadStatus ends in failure.
                return ErrorStatus(true);
            }
        }

        // 显示状态信息
        private bool ErrorStatus(bool isstatus)
        {
            CommonLib.Utility.ShowErrMsg(isstatus ? Lang.Tr("辨识状态进入失败，请重新配置！") : Lang.Tr("使能状态错误，请重新配置！"));
            IsInertialMode = false;
            // status true marks failure, and settingstatus false makes AbortorEndSelftuning
            // soft-start the servo.
            AbortorEndSelftuning(true, false);//中断自整定
            return false;
        }

        /// <summary>
        /// On failure, prepends the failure text to the previous _tuneresult; on success, replaces
        /// it. Clearing _threadFlag makes the polling loop exit at its next check.
        /// </summary>
        private static void AbortorEndSelftuning(bool status, bool settingstatus)
        {
            ServoInformation.MotorStop(false);
            if (!settingstatus)
            {
                ConfigurationLimit.SoftStaringServo();
            }
            RS232Log.RS232_Log(!status ? "自整定成功" : "自整定失败");
            _tuneresult = status ? $"{Lang.Tr("自整定失败")}\n{_tuneresult}" : Lang.Tr("自整定成功");
            _threadFlag = false;
        }

        // 惯量自动辨识获取转速等信息
        private void SelftuningModeOne()
        {
            try
            {
                _threadFlag = true;
                RS232Log.RS232_Log("start while");
                Stopwatch sw = new Stopwatch();
                sw.Start();
                bool is_after_356C = ServoInformation.VersionAfter365C();
                int inert_rcg_error_state = 0;
                int ii_running_state = 0;
                int ii_error_state = 0;
                // Runs on the worker thread and polls until running state 5. It also exits after
                // 30 s, on a non-zero error state, on a negative recognition error, when running
                // and error states are both 0, or when _threadFlag is cleared.
                while (ii_running_state != 5)
                {
                    if (sw.ElapsedMilliseconds > 30000)
                        break;
                    if (ii_error_state != 0)
                        break;
                    if (inert_rcg_error_state < 0)
                        break;

                    //读取运行状态
                    List<int> listvalue = ConfigurationLimit.IIDAndAATState();
                    // Index 1 is the running state, index 0 the recognition error, and index 2 the
                    // error state.
                    ii_running_state = listvalue[1];
                    inert_rcg_error_state = listvalue[0];
                    ii_error_state = listvalue[2];

                    // Firmware before 365C is polled once a second, while newer firmware is polled
                    // without a delay.
                    if (!is_after_356C)
                        Thread.Sleep(1000);
                    if (ii_running_state == 0 && ii_error_state == 0)
                    {
                        break;
                    }
                    RS232Log.RS232_Log("Inertia recognition error status:" + ii_error_state);
                    RS232Log.RS232_Log("current running time:" + sw.ElapsedMilliseconds);
                    if (!_threadFlag)
                    {
                        RS232Log.RS232_Log("break retry");
                        break;
                    }
                }
                sw.Stop();
                if (sw.ElapsedMilliseconds > 30000)//超时
                {
                    // The detail text is filled only when the recognition error is negative.
                    // Example: a timeout with state -2 appends GetErrorState(-2).
                    string error = inert_rcg_error_state > -1
                        ? ""
                        : ConfigurationLimit.GetErrorState(inert_rcg_error_state);
                    CommonLib.Utility.ShowErrMsg($"{Lang.Tr("惯量推定超时。")}\n{error}");
                    IsInertialMode = false;
                    _update07 = false;
                    ServoInformation.MotorStop(is_after_356C);
                    ConfigurationLimit.SoftStaringServo();
                    ep?.Invoke();
                    ChangeShowStatus(false);
                    _thread.Abort();
                    return;
                }
                if (ii_running_state == 0 || ii_error_state != 0 || inert_rcg_error_state <= -1)
                {
                    // Both states at 0 means the loop left before reaching state 5, which is
                    // reported as tuning done externally. Otherwise a negative recognition error
                    // is described, or no detail is given.
                    string msg = ii_running_state == 0 && ii_error_state == 0
                        ? Lang.Tr("外部进行整定操作")
                        : inert_rcg_error_state <= -1
                        ? ConfigurationLimit.GetErrorState(inert_rcg_error_state)
                        : "";
                    CommonLib.Utility.ShowErrMsg($"{Lang.Tr("惯量推定失败，请重新配置行程！")}\n{msg}");
                    IsInertialMode = false;
                    _update07 = false;
                }

                // 停止电机
                ServoInformation.MotorStop(is_after_356C);
                ConfigurationLimit.SoftStaringServo();
                if (ii_error_state == 0 && ii_running_state == 5)
                {
                    RS232Log.RS232_Log("success,update07");
                    // UpdataP0_07 is not called here because it touches controls; the UI-thread
                    // timer calls it instead.
                    _update07 = true;
                }
                ep?.Invoke();
                ChangeShowStatus(false);
                _thread.Abort();
            }
            catch (Exception ex)
            {
                RS232Log.RS232_Log($"{ex.Message}\n{ex.StackTrace}");
                ep?.Invoke();
                ChangeShowStatus(false);
                _threadFlag = false;
            }
        }

        public void ChangeShowStatus(bool isShow)
        {
            MethodInvoker invoker = null;
            try
            {
                // Does nothing before the handle exists. Invoke blocks the worker until the UI
                // thread has applied the Enabled change.
                if (IsHandleCreated)
                {
                    if (invoker == null)
                        invoker = () =>
                        {
                            groupBox5.Enabled = isShow;
                        };
                    Invoke(invoker);
                }
            }
            catch (Exception E)
            {
                Console.WriteLine(E);
                throw;
            }
        }

        private void UpdataP0_07()
        {
            IsInertialMode = false;
            _update07 = false;
            btnInertiaModel.Enabled = true;
            
            ServoParaVal pval = ServoComm.Read(new ServoParaVal("P0-07", 0));
            RS232Log.RS232_Log("read P0-07,ready!");
            CommonLib.Utility.ShowInfoMsg(Lang.Tr("惯量辨识成功!") + "\r\n" + Lang.Tr("惯量值为：") + pval.Value);

            // Restores the saved P2-01.0 value only on firmware before 365C, where
            // InertiaIdentification cleared it.
            if (!ServoInformation.VersionAfter365C() && P2_01_0.Value != 0)
            {
                ServoComm.Write(P2_01_0);
                ConfigurationLimit.SoftStaringServo();
            }
            ServoInformation.UpdataPara(pval);
            NotifyManager.ModbusRead.Notify(null, null);
            this.groupBox5.Enabled = false;
        }
        #endregion
        
        /// <summary>
        /// Must be called before identification: the reverse limit becomes _pn and the forward
        /// limit becomes _pp, and both are passed to SetLimit and SetSelftuningMode.
        /// </summary>
        public void GetItinerary(int reverseLimit, int forwardLimit)
        {
            _pp = forwardLimit;
            _pn = reverseLimit;
        }

        public void InitManualConfig(bool isManualConfig)
        {
            _isManualConfig = isManualConfig;
        }

        public void AbortThread()
        {
            // Returns early when no worker thread has been created yet.
            if (_thread?.ThreadState != null)
            {
                var state = _thread.ThreadState;
            }
            else
            {
                return;
            }
            IsInertialMode = false;
            _thread.Abort();
        }
    }
}
