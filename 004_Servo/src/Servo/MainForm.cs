/*
 * Runs the main window of a servo-drive configuration tool. Connecting to a drive reads its
 * parameter groups into a project, and opening .spro, .svo, .svp or .svm files loads saved
 * projects or captured data into docked windows. The current project lives in the shared static
 * ServoProject.BackgroundProject, which connect, open, new and close all replace. The online flag
 * ServoProject.SerialPortState decides whether file contents are checked against the live drive. A
 * 500 ms timer, started after a connect and stopped on disconnect or through NotifyManager events,
 * polls drive status. ChangeControlState is the common way back to offline, and
 * ServoSeriesForm_ServoSerialOk runs before project switches to offer saving edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonLib;
using Servo.Alarm;
using Servo.AutomaticTuning;
using Servo.MechanicalProperties;
using Servo.ParameterConfiguration;
using Servo.ParametersComparison;
using Servo.Properties;
using Servo.QuickAdjusting;
using Servo.SerialCommunication;
using Servo.ServoAndMotorInfo;
using Servo.ServoMonitoring;
using Servo.ServoPara;
using Servo.Tool.ElectronicGearRatio;
using Servo.VersionSwitch;
using Servo.WaveformCurve.CurveAcquisition;
using Servo.WaveformCurve.RealtimeMonitor;
using ElbeLia;
using WeifenLuo.WinFormsUI.Docking;
using ServoStatus = Servo.ServoAndMotorInfo.ServoStatus;
using System.Diagnostics;
using Newtonsoft.Json;
using SFCModule.Utility;

namespace Servo
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Directory of the running executable; UpDateLoginCon resolves the login config one level
        /// above it.
        /// </summary>
        private readonly string currentpath = Application.StartupPath;

        /// <summary>
        /// Counts file opens since start or since the last project close. Together with _conTimes
        /// it lets a failed first open or connect discard the half-built background project only
        /// when nothing was loaded before. It is static, so it is shared by every instance.
        /// </summary>
        private static int openTimes = 0;

        public MainForm()
        {
            // Builds all designer controls and wires their events; this must run before anything
            // below refers to a control.
            this.InitializeComponent();
            SystemSleepManagement.PreventSleep(true);

            var servoSerial = new ServoSerial();
            servoSerial.ReadServoSerial();

            // Other windows reach this form only through these static events. A click request
            // opens the .svo picker, BlankeLabel clears the title, CloseTimer and OpenTimer pause
            // and resume status polling, and ShowFilePath sets the title.
            ServoPara.NotifyManager.ChangeControlState.MouseClick += OpenParamFile;
            ServoPara.NotifyManager.ChangeControlState.BlankeLabel += BlankingFilepath;
            ServoPara.NotifyManager.ChangeControlState.CloseTimer += CloseTimer;
            ServoPara.NotifyManager.ChangeControlState.OpenTimer += OpenTimer;
            ServoPara.NotifyManager.ChangeControlState.ShowFilePath += ShowFilePath;
        }

        /// <summary>
        /// Path set before the form loads; when it is non-empty, MainForm_Load opens it through the
        /// .spro loader.
        /// </summary>
        public static string StartfilePath;

        /// <summary>
        /// Holds the status text, colour and scroll flags computed from each polled drive status;
        /// timer1_Tick feeds it and InitServoStatusInfo renders it.
        /// </summary>
        private ServoStatusManagement _servoStatusInfo = new ServoStatusManagement();

        /// <summary>
        /// 打开记录状态
        /// </summary>
        private static int _conTimes = 0;

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Runs before any status label is set, so an error raised while opening or writing the
            // registry key propagates out of Load.
            UpdateFileTypeRegInfo(); //安装程序时把.spro的默认打开方式设定为本程序的exe
            UpDateLoginCon(); 
            // Every start shows the offline state; only a successful connect turns it green.
            this.toolStripStatusLabel1.Text = Lang.Tr("通信状态：离线");
            this.toolStripStatusLabel1.ForeColor = Color.Red;
            this.toolStripStatusLabel7.Text = string.Format("v{0}  {1}", ServoProject.SoftCurrentVer, ServoProject.SoftCurrentDate);
            ServoInformation.InitMotorParas();//初始化机型电机参数信息

            // With no start path the form stays empty. Otherwise IsOpenFile is set first, so later
            // code treats the parameters as coming from a file, and then the title and the project
            // are loaded.
            if (string.IsNullOrEmpty(StartfilePath)) { return; }
            //打开文件
            ServoProject.IsOpenFile = true;
            ShowFilePath(StartfilePath);
            OpenFilePro(StartfilePath);
        }

        /// <summary>
        /// 关闭窗体之前检查参数是否未接收，并保存数据记录
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ServoProject.ServoEnable) {
                Utility.ShowInfoMsg(Lang.Tr("请先关闭试运行使能")); e.Cancel = true;
            }
            // Any answer but OK keeps the window open and skips the cleanup below.
            if (Utility.ShowAskMsg(Lang.Tr("确定关闭软件？")) != DialogResult.OK) {
                e.Cancel = true; return;
            }
            // Releases the parameter library archive and closes the serial log stream before the
            // process ends.
            ServoProject.ParaLibZip.Dispose();
            RS232Log.CloseStream();
            // If a data archive exists next to the executable, it is handed to
            // ServoUploadHelper.UpdataServer on a new thread. A new Thread is a foreground thread
            // by default, so it keeps the process alive until it finishes.
            if (File.Exists(Application.StartupPath + "/ServoData.zip")) {
                Thread thread = new Thread(ServoUploadHelper.UpdataServer);
                thread.Start();
            }
        }

        /// <summary>
        /// Runs every 500 ms from the first successful connect until polling is stopped. Online,
        /// each tick reads the drive status once; offline, it only clears the indicators.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try {
                // The test-run button is enabled here on each online tick rather than in
                // InitControlsAndFlags.
                if (ServoProject.SerialPortState) {
                    toolStripTestRun.Enabled = true;
                    // One status read per tick. Its result updates the scrolling label and the
                    // shared ServoState (Run) and ServoAlarm (Error) flags, which gate test run,
                    // tuning and mechanical-property entry.
                    var servostatus = ServoInformation.AchServoCurrentStatus();
                    _servoStatusInfo.ServoMeg(servostatus);
                    InitServoStatusInfo();
                    ServoProject.ServoState = (servostatus == ServoStatus.Run);
                    ServoProject.ServoAlarm = (servostatus == ServoStatus.Error);
                    toolStripStatusLabel2.BackColor = ServoProject.ServoState ? Color.Green : SystemColors.Control;
                    // While the status is Error, the alarm button swaps between yellow and the
                    // control colour on each tick, so it blinks with a 1 s period; any other
                    // status leaves it plain.
                    toolStripAlarm.BackColor = servostatus == ServoStatus.Error ?
                        (toolStripAlarm.BackColor == Color.Yellow ? SystemColors.Control : Color.Yellow) : SystemColors.Control;
                }
                else {
                    // Offline, both indicators go plain and the alarm flag is cleared, so the
                    // alarm check cannot block test run or tuning while offline.
                    toolStripStatusLabel2.BackColor = SystemColors.Control;
                    toolStripAlarm.BackColor = SystemColors.Control;
                    ServoProject.ServoAlarm = false;
                }
            }
            catch (Exception) {
                // Any polling failure is treated as a lost link. Polling stops, the form goes
                // offline and, for series 51 and above with a known type, both tuning singletons
                // are disposed. The exception is then rethrown to the UI thread's handler.
                timer1.Stop();
                ChangeControlState();
                if (ServoInformation.SerMotInfo.Servotype != "" && ServoInformation.SerMotInfo.Servoseries >= 51) {
                    AutotuneForm.Instance.Dispose(); OldAutotuneForm.Instance.Dispose();
                }

                throw;
            }
        }

        /// <summary>
        /// 新建参数配置文件
        /// </summary>
        private void 新建工程ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The series dialog must return OK; after that, ServoProject.TempProject is the
            // project being created.
            var serieform = new ServoSeriesForm();
            if (serieform.ShowDialog() != DialogResult.OK) { return; }
            //新建工程，系列选择窗口中的确定和取消
            ServoSeriesForm_ServoSerialOk();
            // Live drive values are used when they are set; when the type or version is null
            // (offline), the current background project's values are used instead. Series has no
            // such fallback.
            var tempdrivertype = ServoInformation.SerMotInfo.Servotype ?? ServoProject.BackgroundProject.SData.SevroSerial;
            var tempservoserial = ServoInformation.SerMotInfo.Servoseries;
            var tempfileversion = ServoInformation.SerMotInfo.Firmversion ?? ServoProject.BackgroundProject.SData.FileVersion;
            var nullPvalList = new List<ServoParaVal>();
            // A mismatch only matters online. The user is told which part differs and the form
            // drops offline, so the new project is built without drive values. Offline, a mismatch
            // changes nothing here.
            if (tempdrivertype != ServoProject.TempProject.SData.SevroSerial ||
                tempservoserial != ServoProject.TempProject.SData.ServoSerialNum ||
                ServoProject.TempProject.SData.FileVersion != tempfileversion)
            {
                if (ServoProject.SerialPortState)
                {
                    var s = string.Empty;
                    if (tempdrivertype != ServoProject.TempProject.SData.SevroSerial ||
                        tempservoserial != ServoProject.TempProject.SData.ServoSerialNum)
                    {
                        s += Lang.Tr("本次新建工程的驱动器型号与此时连接的型号不同！") + '\n';
                    }

                    if (ServoProject.TempProject.SData.FileVersion != tempfileversion)
                    {
                        s += Lang.Tr("当前文件的固件版本与驱动器的固件版本不一致") + '\n';
                    }

                    if (s != string.Empty)
                    {
                        Utility.ShowInfoMsg(s);
                    }

                    ChangeControlState(); //将窗口切换到连接之前的样式
                }
            }
            else
            {
                // On an online match, the parameters where the drive differs from the new
                // project's group are recorded as modified, and the old project's default list is
                // kept for reuse.
                if (ServoProject.SerialPortState)
                {
                    ServoProject.TempProject.ModifiedParas =
                        ServoInformation.FileDifDatas(ServoProject.TempProject.PgroupInfo);
                    nullPvalList = ServoProject.BackgroundProject.DefaultParmsData;
                }
            }

            // The chosen project replaces the background project. InitCurrentAndDefault rebuilds
            // its values, and then a non-empty carried-over default list overwrites the rebuilt
            // one.
            ServoProject.BackgroundProject = ServoProject.TempProject;
            ServoProject.BackgroundProject.InitCurrentAndDefault();
            if (nullPvalList.Count != 0)
            {
                ServoProject.BackgroundProject.DefaultParmsData = nullPvalList;
            }

            this.toolStripStatusLabel3.Text = Lang.Tr("驱动器型号：") + ServoProject.BackgroundProject.SData.SevroSerial + " ";
            this.toolStripStatusLabel5.Text = Lang.Tr("版本：") + ServoProject.BackgroundProject.AllParas.FileVersion;
            // Closed and shown again so the document tab reflects the new background project.
            ParameterForm.Instance.Close();
            ParameterForm.Instance.Show(this.dockPanel1, DockState.Document);//选中为新建文件的时候，显示新建文件
            this.Text = Lang.Tr("信捷伺服");
            this.toolStripStatusLabel4.Text = "";
        }

        /// <summary>
        /// 打开参数配置文件
        /// </summary>
        private void 打开工程ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // OpenParamFile passes the string "svo" as sender to limit the picker to .svo files.
            // Any other sender is offered all four types, with .spro first.
            var ofd = new OpenFileDialog { Filter = sender.ToString() == "svo" ? "SVO|*.svo" : "SPRO|*.spro|SVO|*.svo|SVP|*.svp|SVM|*.svm" };
            if (ofd.ShowDialog() != DialogResult.OK) { return; }
            var filepath = ofd.FileName;
            ShowFilePath(filepath); //显示路径
            // The text after the last dot is matched case-sensitively. An extension in another
            // case, such as "SPRO", matches no case, so only the title and IsOpenFile change.
            var filetyp = filepath.Substring(filepath.LastIndexOf(".", StringComparison.Ordinal) + 1);
            ServoProject.IsOpenFile = true;
            this.Cursor = Cursors.WaitCursor;
            switch (filetyp)
            {
                case "svp":
                    // .svp holds mechanical-characteristic samples. The window is closed and shown
                    // again so it reads the newly stored data.
                    object mechanicalpara = new Servo.MechanicalProperties.SampData();
                    XMLFile.Read(ref mechanicalpara, filepath); //界面回读
                    ServoSaveData.ServoDatas.MechanicalSampData = mechanicalpara as Servo.MechanicalProperties.SampData;
                    MechanicalPropertyForm.Instance.Close();
                    MechanicalPropertyForm.Instance.Show(this.dockPanel1, DockState.Document);
                    break;
                case "svo":
                    OpenFileSvo(filepath);
                    break;
                case "svm":
                    object samp = new Servo.WaveformCurve.CurveAcquisition.SampConfigAndData();
                    XMLFile.Read(ref samp, filepath);
                    Servo.ServoPara.ServoSaveData.ServoDatas.SampData = samp as Servo.WaveformCurve.CurveAcquisition.SampConfigAndData;
                    CurveInterface.Instance.Close();
                    CurveInterface.Instance.Show(this.dockPanel1, DockState.Document);//界面回读
                    break;
                case "spro":
                    OpenFilePro(filepath);
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 保存参数配置文件
        /// <paramref name="e"/>
        /// </summary>
        private void 保存工程SToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // There is nothing to save until a connect or an open has filled the parameter group
            // list.
            if (ServoProject.BackgroundProject.PgroupInfo.Count == 0)
            {
                Utility.ShowInfoMsg(Lang.Tr("暂无可保存文件"));
                return;
            }

            var sfd = new SaveFileDialog { Filter = "SPRO|*.spro" };
            var timestr = DateTime.Now.ToString("yyyyMMddhhmmss"); //保存文件名的时候加入时间戳，方便统计做文件的人次
            // The suggested name is type_version_timestamp, for example "X_3610_" followed by 14
            // timestamp digits.
            sfd.FileName = string.Format("{0}_{1}_{2}",
                ServoProject.BackgroundProject.SData.SevroSerial,
                ServoProject.BackgroundProject.SData.FileVersion,
                timestr);
            if (sfd.ShowDialog() != DialogResult.OK) { return; }
            var filepath = sfd.FileName;
            // Any existing file at the chosen path is deleted first. The four WriteZip calls then
            // target that single path with the entries PGroupData.xml, SampData.xml, MachData.xml
            // and RecordData.xml.
            if (File.Exists(filepath)) { File.Delete(filepath); }
            ServoProject.BackgroundProject.SData.Group = ServoProject.BackgroundProject.PgroupInfo;//保存的时候重新复制一份当前列表的给SData
            // ModifiedParas are merged into SData.Group by Updatechangedpara before serialising,
            // so the saved group carries the edits.
            ServoInformation.Updatechangedpara(ServoProject.BackgroundProject.ModifiedParas,
                ServoProject.BackgroundProject.SData.Group);
            ServoSaveData.ServoDatas.SampData = Servo.ServoPara.ServoSaveData.ServoDatas.SampData;
            ServoSaveData.ServoDatas.PgroupData = ServoProject.BackgroundProject.SData;
            XMLFile.WriteZip(ServoSaveData.ServoDatas.PgroupData, filepath, "PGroupData.xml");
            XMLFile.WriteZip(ServoSaveData.ServoDatas.SampData, filepath, "SampData.xml");
            XMLFile.WriteZip(ServoSaveData.ServoDatas.MechanicalSampData, filepath, "MachData.xml");
            XMLFile.WriteZip(ServoSaveData.ServoDatas.RealTimeData, filepath, "RecordData.xml");
        }

        /// <summary>
        /// 关闭当前工程同时切换界面
        /// </summary>
        private void 关闭CToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // IsOpenFile is cleared even when the close is refused just below.
            ServoProject.IsOpenFile = false;
            if (ServoProject.ServoEnable) {
                Utility.ShowInfoMsg(Lang.Tr("请先关闭试运行使能")); return;
            }

            // A null parameter file name means no project is loaded, so there is nothing to close.
            if (ServoProject.BackgroundProject.AllParaFileName == null) { return; }
            //将背景工程的页面菜单状态切换为禁用状态

            ServoSeriesForm_ServoSerialOk();
            // After the save prompt, the form drops offline, the curve window is disposed, and a
            // blank project and comparison baseline replace the old ones. Both counters restart,
            // so the next failed first open or connect resets again.
            ChangeControlState();
            CurveInterface.Instance.Dispose();
            ServoProject.BackgroundProject = new Project();
            Compare.ProPara = new SaveSevroPgroupData();
            this.Text = Lang.Tr("信捷伺服");

            this.toolStripStatusLabel3.Text = "";
            this.toolStripStatusLabel4.Text = "";
            this.toolStripStatusLabel5.Text = "";
            openTimes = 0;
            _conTimes = 0;
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        private void 退出XToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 齿轮比工具
        /// </summary>
        private void 齿轮比换算ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var electronicgearratioform = new ElectronicGearRatio();
            electronicgearratioform.ShowDialog();
        }

        private void 计算器CToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts the system calculator by executable name.
            Process.Start("calc.exe");
        }

        /// <summary>
        /// 打开安装路径下的帮助文件
        /// </summary>
        private void 信捷的帮助PToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the help PDF from the install folder with the shell's associated viewer; if
            // the file is missing, Process.Start throws.
            var strFile = string.Format("{0}/PeltaroServoHelp.pdf", Application.StartupPath);
            Process.Start(strFile);
        }

        /// <summary>
        /// 版本信息
        /// </summary>
        private void 版本信息VToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog as soon as it closes.
            using (var about = new AboutInfoFrom())
            {
                about.ShowDialog();
            }
        }

        /// <summary>
        /// 检查版本更新
        /// </summary>
        private void 检查更新ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var update = new ServoUpdate())
            {
                update.ShowDialog();
            }
        }

        /// <summary>
        /// 连接设备，弹出连接界面
        /// </summary>
        private void toolStripDriverCom_Click(object sender, EventArgs e)
        {
            // Each attempt counts toward _conTimes. The fresh project becomes the background
            // project now only if none is loaded; otherwise the old one stays until the dialog
            // succeeds.
            _conTimes++; var project = new Project();
            if (ServoProject.BackgroundProject.PgroupInfo.Count == 0) { ServoProject.BackgroundProject = project; }
            // DialogResult.OK runs the full read below, DialogResult.No resets the form offline at
            // the end, and any other result changes nothing.
            var servocommform = new ServoCommunication(ServoProject.SpConfig, project);
            var dr = servocommform.ShowDialog(); //弹出串口设置窗口
            if (dr == DialogResult.OK)
            {
                // Any previously collected data is discarded. Retries are raised to 5 for the bulk
                // reads, and ChangeControlState sets them back to 3.
                ServoSaveData.ServoDatas = new ServoDatas();
                ModbusComm.RetryNum = 5;
                try
                {
                    ServoSeriesForm_ServoSerialOk(); //当打开其他的驱动器的时，要关闭之前界面显示和相关窗口
                    ServoProject.BackgroundProject = project; //在打开用于存储读取到的数据的界面之前替换“背景工程”里面的内容
                    this.Cursor = Cursors.WaitCursor;
                    project.InitFilePath(
                        ServoInformation.SerMotInfo.Servoseries, ServoInformation.SerMotInfo.Servotype,
                        ServoInformation.SerMotInfo.Firmversion);//通信申请的系列、驱动器型号、固件版本是否正确，创建相应文件目录
                    project.InitParaXml(ServoInformation.SerMotInfo.Firmversion);//初始化，读取传驱动器型号解析到的路径下面的参数文件
                    processbar.Value = 0;
                    processbar.Visible = true;
                    // True only for a known type of series 51 or above for which VersionAfter365C
                    // returns false; only such drives also get the tuning parameters read. The
                    // flag also splits the progress bar: P group 0–49, U group 49–55 and tuning
                    // 55–100, otherwise P group 0–91 and U group 91–100.
                    var is360Cafter = ServoInformation.SerMotInfo.Servotype != "" && ServoInformation.SerMotInfo.Servoseries >= 51 && !ServoInformation.VersionAfter365C();
                    project.PgroupInfo = ServoInformation.GroupData('P', ProcessbarNotify, 0, is360Cafter ? 49 : 91);//根据驱动器回读参数
                    ServoProject.UgroupInfo = ServoInformation.GroupData('U', ProcessbarNotify, is360Cafter ? 49 : 91, is360Cafter ? 55 : 100);
                    if (is360Cafter) {
                        ConfigurationLimit.ReadParaTune(ProcessbarNotify, 55, 100);//回读自整定的相关参数
                    }

                    // Drive enable is stopped, SData reset and the monitor options loaded before
                    // the parameter window is recreated.
                    ServoInformation.StopEnable();
                    project.SData.Init();
                    ServoMonitor.ReadMonitorXml(); //读取监视器监视选项
                    // A live parameter window is disposed so that the Show below builds a fresh
                    // one over the newly read groups.
                    if (ParameterForm.Instance.Created) { ParameterForm.Instance.Dispose(); }
                    ServoProject.IsOpenFile = false;//驱动器中的数据写入内存之后，内存中的这些参数不是通过打开的参数配置文件

                    _servoStatusInfo.InitAlamInfo();
                    ServoInformation.ServoDataProcessing(ServoProject.BackgroundProject); //此句一定要放在对速度进行赋值语句的后面，放在这里是异常。
                    InitControlsAndFlags(); //伺服窗口显示通信状态，并传送数据呈现到界面中
                    ParameterForm.Instance.Show(dockPanel1, DockState.Document);//完成通信之后默认的界面为参数配置窗口
                    processbar.Value = 100;
                    processbar.Visible = false;
                    timer1.Start();//启动定时器，与之匹配的服务有：刷新状态窗口里面每个参数的数据
                }
                catch (Exception ec)
                {
                    // Every failure hides the progress bar. The missing-configuration error is
                    // shown and swallowed. Any other error discards the background project only on
                    // the first connect when no file has been opened, and is then rethrown.
                    this.Cursor = Cursors.Arrow; processbar.Value = 100; processbar.Visible = false;
                    if (ec.Message == Lang.Tr("没有找到该机型的配置文件！"))
                    {
                        Utility.ShowErrMsg(Lang.Tr("没有找到该机型的配置文件！"));
                    }
                    else {
                        processbar.Visible = false;
                        if (_conTimes == 1 && openTimes<1) { ServoProject.BackgroundProject = new Project(); }//第一次成功连接，就弹窗驱动器没有连接，的时候有没有打开的文件就重新给背景工程赋值。
                        throw;
                    }
                }
            }

            // DialogResult.No returns the form to offline, even if it was online before the
            // dialog.
            if (dr == DialogResult.No) { ChangeControlState(); }
        }

        /// <summary>
        /// Switches the UI online after a successful read. It enables the tool buttons, shows the
        /// series-50+ features, sets SerialPortState, notifies listening windows through
        /// Change_RTControlsState, and writes type, motor and version into the status bar.
        /// </summary>
        private void InitControlsAndFlags()
        {
            WaveformCurve.SampleConfig.InitSampConfig = true; //防止每次打开软件都打开曲线窗口
            toolStripParameterSet.Enabled = true;

            toolStripAlarm.Enabled = true;
            toolStripMonitor.Enabled = true;
            toolStripAdjust.Enabled = true;
            // Only the quick-adjust entry depends on VersionAfter3710; the drop-down itself stays
            // enabled.
            toolStripQuickAdjust.Enabled = ServoInformation.VersionAfter3710();//快速调整的按钮旁边出现下拉框能够进入其他的界面
            toolStripMechanicalProperties.Enabled =  true; //机械特性和自整定按键使能

            // Series 50 and above show mechanical properties, tuning and real-time observation;
            // lower series hide them along with their separators.
            var flag = ServoInformation.SerMotInfo.Servoseries >= 50;
            toolStripSeparator5.Visible = flag;
            toolStripSeparator6.Visible = flag;
            toolStripMechanicalProperties.Visible = flag;
            toolStripAdjust.Visible = flag;
            实时观测ToolStripMenuItem.Visible = flag;

            // Set here, after every read above has succeeded, so the online flag never turns true
            // for a half-finished connect.
            ServoProject.SerialPortState = true;
            ServoPara.NotifyManager.ChangeControlState.Change_RTControlsState(null, new ControlEnableState(true));
            this.toolStripStatusLabel1.Text = Lang.Tr("通信状态：在线");
            this.toolStripStatusLabel1.ForeColor = Color.Green;
            this.Text = Lang.Tr("信捷伺服");
            this.toolStripStatusLabel3.Text = Lang.Tr("驱动器型号：")+ ServoInformation.SerMotInfo.Servotype + " ";
            this.toolStripStatusLabel4.Text = Lang.Tr("电机型号：") + ServoInformation.SerMotInfo.Motormodel + " ";
            this.toolStripStatusLabel5.Text = Lang.Tr("版本：") + ServoInformation.SerMotInfo.Firmversion;
            if (CurveInterface.Instance.Created) { CurveInterface.Instance.Dispose(); CurveInterface.Instance.Show(this.dockPanel1, DockState.Document); }//这里是为了通信之后刷新监视数据，避免页面出现两次
            else { CurveInterface.Instance = null; }//将CurveInterface窗口实例为null，当再次打开窗口的时候重新new窗体

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 串口断开后初始化窗体
        /// </summary>
        private void ChangeControlState()
        {
            // Common offline reset, reached from disconnect, polling failure, rejected files and
            // the connect dialog. Retries return to 3, drive-dependent buttons and singleton
            // windows are removed, real-time monitoring flags are cleared, and the comparison
            // baseline is emptied.
            ModbusComm.RetryNum = 3;
            toolStripTestRun.Enabled = false;
            toolStripAlarm.Enabled = false;
            toolStripMonitor.Enabled = false;
            toolStripAdjust.Enabled = false;
            toolStripParameterSet.Enabled = false;
            Compare.ProPara = new SaveSevroPgroupData();
            this.toolStripStatusLabel1.Text = Lang.Tr("通信状态：离线");
            this.labStatus.Text = Lang.Tr("伺服未连接");
            this.labStatus.Left = 0;
            this.labStatus.ForeColor = Color.Red;
            this.toolStripStatusLabel1.ForeColor = Color.Red;
            TestRunForm.Instance.Dispose(); AlarmForm.Instance.Dispose();
            ServoMonitorForm.Instance.Dispose(); MechanicalPropertyForm.Instance.Dispose();
            ParaComparison.Instance.Dispose(); QuickAdjustingForm.Instance.Dispose();
            RTMonitor.MonitorFlag = false; RTMonitor.ThreadFlag = false;
            // Reading CDHolding throws on a port that is not open, so an already-closed port skips
            // Close. The empty catch absorbs that error and any error from Close, and a new,
            // unopened SerialPort then takes the old one's place.
            try { var cdHolding = ServoProject.SerialPort.CDHolding; ServoProject.SerialPort.Close(); } //万一触发端口关闭才进入，发生端口状态错误！
            catch { }
            ServoProject.SerialPort = new SerialPort();
            // Both flags go false before listeners are notified, so any handler that reads them
            // sees the offline state.
            ServoProject.ServoState = false; ServoProject.SerialPortState = false;
            ServoPara.NotifyManager.ChangeControlState.Change_RTControlsState(null, new ControlEnableState(false));
        }

        #region 设置伺服状态信息的描述

        private void InitServoStatusInfo()
        {
            // Assignments are skipped when nothing changed, because this runs on every timer tick.
            if (!Equals(this.labStatus.ForeColor, _servoStatusInfo.ShowColor))
            {
                this.labStatus.ForeColor = _servoStatusInfo.ShowColor;
            }

            if (this.labStatus.Text != _servoStatusInfo.Content)
            {
                this.labStatus.Text = _servoStatusInfo.Content;
            }

            // The label scrolls only when its text is wider than the panel: it moves 10 px left
            // per tick and re-enters from the panel's right edge once its right edge passes 0. For
            // example, with a 400 px label and a 300 px panel, Left goes 0, -10, and so on; at
            // -410 (Right = -10) it jumps to 300.
            _servoStatusInfo.IsScroll = this.labStatus.Width > this.panel1.Width;
            if (_servoStatusInfo.IsScroll)
            {
                // Hovering over the panel or the label sets IsTimeOut, which freezes the text
                // where it is.
                if (_servoStatusInfo.IsTimeOut) { return; }
                this.labStatus.Left = this.labStatus.Left - 10;
                if (this.labStatus.Right < 0)
                {
                    this.labStatus.Left = this.panel1.Width;
                }
            }
            else
            {
                // Text that fits is pinned to the left edge.
                if (this.labStatus.Left != 0)
                {
                    this.labStatus.Left = 0;
                }
            }
        }

        /// <summary>
        /// Wired to MouseEnter of both panel1 and labStatus; RestartScroll is the matching
        /// MouseLeave handler.
        /// </summary>
        private void TimeOutScroll(object sender, EventArgs e)
        {
            _servoStatusInfo.IsTimeOut = true;
        }

        private void RestartScroll(object sender, EventArgs e)
        {
            _servoStatusInfo.IsTimeOut = false;
        }

        #endregion
        
        /// <summary>
        /// Reached through NotifyManager's MouseClick event; the replaced sender makes the open
        /// handler show only .svo files.
        /// </summary>
        public void OpenParamFile(object sender, EventArgs e) {
            sender = "svo";
            打开工程ToolStripMenuItem_Click(sender, e);
        }

        private void OpenFilePro(string filepath)
        {
            // Counts the open, loads the whole .spro archive into ServoSaveData.ServoDatas, and
            // builds a new project from its parameter data. The new project becomes the background
            // project early only when none is loaded.
            openTimes++;var project = new Project();
            if (ServoProject.BackgroundProject.PgroupInfo.Count == 0)
            {
                ServoProject.BackgroundProject = project;
            }
            // This read happens outside the try, so a failure here propagates without the
            // first-open reset.
            ServoSaveData.ServoDatas.OpenFile(filepath);
            project.SData = ServoSaveData.ServoDatas.PgroupData;
            project.PgroupInfo = ServoSaveData.ServoDatas.PgroupData.Group;
            try
            {
                CheckOpenServoFile(project, filepath); //打开文件之前的检查

                // All three document windows are closed first. The parameter window is then always
                // shown; the mechanical and curve windows are shown only when the archive held
                // samples for them.
                ParameterForm.Instance.Close(); MechanicalPropertyForm.Instance.Close(); CurveInterface.Instance.Close();
                ParameterForm.Instance.Show(this.dockPanel1, DockState.Document);
                if (ServoSaveData.ServoDatas.MechanicalSampData.SampleChannel.Count != 0)
                    MechanicalPropertyForm.Instance.Show(this.dockPanel1, DockState.Document);
                if (ServoSaveData.ServoDatas.SampData.SampData.Count != 0)
                    CurveInterface.Instance.Show(this.dockPanel1, DockState.Document);
            }
            catch (Exception) {
                if (openTimes == 1 && _conTimes < 1) { ServoProject.BackgroundProject = new Project(); }//第一次打开,通讯未成功,
                throw;
            }           
        }

        /// <summary>
        /// Works like OpenFilePro but for a single serialised parameter set. Errors here are shown
        /// to the user and swallowed instead of rethrown, with the same first-open reset.
        /// </summary>
        private void OpenFileSvo(string filepath)
        {
            openTimes++; var project = new Project();
            if (ServoProject.BackgroundProject.PgroupInfo.Count == 0) { ServoProject.BackgroundProject = project; }
            object data = new SaveSevroPgroupData();
            XMLFile.ReadZip(ref data, filepath); project.SData = data as SaveSevroPgroupData;
            // If the read yields no SaveSevroPgroupData, CheckOpenServoFile is reached with a null
            // SData, and the resulting exception lands in the catch below.
            if (project.SData != null)
            {
                project.PgroupInfo = project.SData.Group;
            }
            try
            {
                CheckOpenServoFile(project, filepath);
                ParameterForm.Instance.Close(); ParameterForm.Instance.Show(this.dockPanel1, DockState.Document);
            }
            catch (Exception e) {
                Utility.ShowErrMsg(e.Message);
                if (openTimes == 1 && _conTimes < 1) { ServoProject.BackgroundProject = new Project(); }
            }
        }

        /// <summary>
        /// Checks a loaded project against the connected drive and then installs it as the
        /// background project. Offline, no comparison is made and the file's values are taken as
        /// they are.
        /// </summary>
        private void CheckOpenServoFile(Project project, string filepath)
        {
            // Resolves the configuration folder and parameter XML from the file's own series, type
            // and version before any comparison. A failure here aborts the open before anything is
            // replaced.
            project.InitFilePath(
                project.SData.ServoSerialNum, project.SData.SevroSerial, project.SData.FileVersion);//初始化
            project.InitParaXml(project.SData.FileVersion);
            ServoSeriesForm_ServoSerialOk();
            // Drive values are used when connected. When the SerMotInfo fields are null, or the
            // series is 0, the current background project's values are used instead.
            var tempdrivertype = ServoInformation.SerMotInfo.Servotype ?? ServoProject.BackgroundProject.SData.SevroSerial;
            var tempservoserial = ServoInformation.SerMotInfo.Servoseries != 0 ? ServoInformation.SerMotInfo.Servoseries : ServoProject.BackgroundProject.SData.ServoSerialNum;
            var tempfileversion = ServoInformation.SerMotInfo.Firmversion ?? ServoProject.BackgroundProject.SData.FileVersion;
            var tempmotorcode = ServoInformation.SerMotInfo.Motorcode ?? ServoProject.BackgroundProject.SData.MotorCode;
            var force = false;
            if (ServoProject.SerialPortState)
            {
                var s = string.Empty;
                if (tempdrivertype != project.SData.SevroSerial ||
                    tempservoserial != project.SData.ServoSerialNum)//判断找给的路径是否相同，不相同返回true并执行if语句中的代码。
                {
                    s += Lang.Tr("本次打开工程的驱动器型号与此时连接的型号不同") + '\n';
                }
                else
                {
                    #region bug514修改,当电机代码为空时,对比P0-33
                    var motorcodeindex = project.SData.Group.FindIndex(item => item.SerialNumber.Contains("P0-33"));
                    var motorcodeindex2 = ServoProject.BackgroundProject.SData.Group.FindIndex(item => item.SerialNumber.Contains("P0-33"));
                    // When the file has a motor code, it is compared with the drive's (or the
                    // background project's) code. Otherwise, the P0-33 values of both groups are
                    // compared as four-digit upper-case hex, so 10 becomes "000A". If either group
                    // lacks P0-33, no mismatch is reported.
                    var isBack = !string.IsNullOrEmpty(project.SData.MotorCode) ? tempmotorcode != project.SData.MotorCode :
                        motorcodeindex != -1 && motorcodeindex2 != -1 && project.SData.Group[motorcodeindex].Value.ToString("X4") != ServoProject.BackgroundProject.SData.Group[motorcodeindex2].Value.ToString("X4");
                    #endregion
                    if (isBack)
                    {
                        // On a mismatch the user is asked: OK sets force and stays online, and any
                        // other answer drops the form offline.
                        ChangeStatus(ref force);
                    }
                }
                // A model mismatch is shown once and drops the form offline, so the second
                // SerialPortState check below skips all drive comparison.
                if (!string.IsNullOrEmpty(s))
                {
                    Utility.ShowInfoMsg(s);
                    ChangeControlState();
                }
            }

            var nullPvalList = new List<ServoParaVal>();//驱动器中而文件中没有的参数
            if (ServoProject.SerialPortState)
            {
                // With the same firmware, modified parameters are found directly:
                // FindDifServoParaVals when the user forced a motor-code mismatch, FileDifDatas
                // otherwise. With different firmware, VersionChange converts the project and may
                // change filepath; if it fails, the form drops offline and ModifiedParas stays
                // unset.
                if (tempfileversion == project.SData.FileVersion)
                {
                    project.ModifiedParas = force ? ServoInformation.FindDifServoParaVals(project.PgroupInfo) : ServoInformation.FileDifDatas(project.PgroupInfo);
                    //也是反着对比，以文件中的参数为主，能找出变化的参数，找出来的参数只是不在初始列表中的参数
                }
                else {
                    var flag = VersionConversion.VersionChange(ref project, ref filepath);//对驱动器和文件的固件版本做判断，对文件的固件版本做转换，同时讲转换失败的参数生成列表
                    if (!flag)
                    {
                        ChangeControlState();
                    }
                    else
                    {
                        project.ModifiedParas = force ? ServoInformation.FindDifServoParaVals(project.PgroupInfo) : ServoInformation.FileDifDatas(project.PgroupInfo);
                    }
                }
                // The current default list is taken before the background project is replaced, and
                // it is restored after InitCurrentAndDefault unless it is empty.
                nullPvalList = ServoProject.BackgroundProject.DefaultParmsData;
            }
            // The status bar shows the file's type, motor and version, not the drive's.
            this.toolStripStatusLabel3.Text = Lang.Tr("驱动器型号：") + project.SData.SevroSerial + " ";
            this.toolStripStatusLabel4.Text = Lang.Tr("电机型号：") + project.SData.MotorType + " ";
            this.toolStripStatusLabel5.Text = Lang.Tr("版本：") + project.SData.FileVersion; ServoProject.BackgroundProject = project;
            ServoProject.BackgroundProject.InitCurrentAndDefault();
            if (nullPvalList.Count == 0) { return; } ServoProject.BackgroundProject.DefaultParmsData = nullPvalList;
        }

        private void ChangeStatus(ref bool isForce)
        {
            var dr = Utility.ShowAskMsg(Lang.Tr("当前文件的电机代码与驱动器的电机代码不一致") + "\r\n" + Lang.Tr("请确认是否保持在线状态。"));
            isForce = dr == DialogResult.OK;
            if (dr == DialogResult.OK) { return; } ChangeControlState();
        }

        /// <summary>
        /// 显示路径
        /// </summary>
        private void ShowFilePath(string filepath)
        {
            // The path is appended directly to the fixed caption, without a separator.
            this.Text = Lang.Tr("信捷伺服") + filepath;
        }

        /// <summary>
        /// 清空标题栏
        /// </summary>
        private void BlankingFilepath(object sender, EventArgs e)
        {
            // Returns the title and status bar to the connected drive's values and clears the
            // background project's SData.
            ServoProject.IsOpenFile = false;
            this.Text = Lang.Tr("信捷伺服");
            this.toolStripStatusLabel3.Text = Lang.Tr("驱动器型号：") + ServoInformation.SerMotInfo.Servotype + " ";
            this.toolStripStatusLabel4.Text = Lang.Tr("电机型号：") + ServoInformation.SerMotInfo.Motormodel + " ";
            this.toolStripStatusLabel5.Text = Lang.Tr("版本：") + ServoInformation.SerMotInfo.Firmversion + " ";
            ServoProject.BackgroundProject.SData.Init(); 
        }

        #region --- 绑定文件关联

        /// <summary>
        /// Points the shell open command of the SPRO_FileType class under HKEY_CLASSES_ROOT at this
        /// executable, passing the file as %1. A missing key at any level ends the method quietly;
        /// a registry error such as missing write access is rethrown.
        /// </summary>
        public static void UpdateFileTypeRegInfo() {
            try {
                //SPRO_FileType 对应 ServoInfo.cs 中的“ProType()”函数，例FileType.SPRO 对应注册表的项名称。  
                using (var regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("SPRO_FileType", true))
                {
                    if (regKey == null) { return; }
                    var openKey = regKey.OpenSubKey("Shell"); if (openKey == null) { return; }
                    var regKey1 = openKey.OpenSubKey("Open");
                    if (regKey1 == null) { return; }
                    var regKey2 = regKey1.OpenSubKey("Command", true);
                    regKey2?.SetValue("", Application.ExecutablePath + " %1");
                }
            }
            catch (Exception) { throw; }
        }

        #endregion

        #region 委托CloseTimer和OpenTimer

        private void CloseTimer(object sender, EventArgs e)
        {
            // Invoke runs the stop on the thread that owns the form and waits for it, whichever
            // thread raised the event; the log entry is written after the timer has stopped.
            this.Invoke(new MethodInvoker(() =>
            {
                this.timer1.Stop();
            }));
            RS232Log.RS232_Log("close  mainform timer"); 
        }

        private void OpenTimer(object sender, EventArgs e)
        {
            // The entry is logged before the timer restarts, again marshalled to the form's thread
            // through Invoke.
            RS232Log.RS232_Log("open  mainform timer");
            this.Invoke(new MethodInvoker(() => {
                this.timer1.Start();
            }));
            
        }

        #endregion

        /// <summary>
        /// 进度条过程
        /// </summary>
        private void ProcessbarNotify(int value)
        {
            // Receives progress from GroupData and ReadParaTune within the 0–100 spans chosen by
            // the connect handler.
            this.processbar.Value = value;
        }

        /// <summary>
        /// 判断是否进入自整定窗口
        /// </summary>
        private static ReturnCode JudgeEnterAutoTuneForm()
        {
            // The checks run in order and the first match wins; servo on, alarm and an open
            // quick-adjust window each block entry. Firmware is parsed as hex: "3610" is 0x3610 =
            // 13840, which is at least 0x360A (13834) and below 0x361B (13851), so it yields
            // success_360A_after. A firmware string that is not valid hex throws FormatException.
            if (!ServoProject.SerialPortState) { return ReturnCode.success_361B_after; }//仅浏览模式可以查看
            if (ServoInformation.SerMotInfo.Servoseries < 51) { return ReturnCode.wrongSerial; }
            if (ServoProject.ServoState) { return ReturnCode.svo_on; }
            if (ServoProject.ServoAlarm) { return ReturnCode.alarm; }
            if (QuickAdjustingForm.Instance.Created) { return ReturnCode.openQuickAdjust; }
            if (Convert.ToInt16(ServoInformation.SerMotInfo.Firmversion, 16) < Convert.ToInt16("360A", 16)) { return ReturnCode.success_360A_before; }
            if (Convert.ToInt16(ServoInformation.SerMotInfo.Firmversion, 16) >= Convert.ToInt16("361B", 16)) { return ReturnCode.success_361B_after; }
            return ReturnCode.success_360A_after;
        }

        /// <summary>
        /// Result codes of JudgeEnterAutoTuneForm; the tuning and mechanical-property handlers map
        /// each one to a message or a window.
        /// </summary>
        private enum ReturnCode
        {
            success, wrongSerial, svo_on, alarm, openQuickAdjust, success_360A_before,
            success_360A_after, success_361B_after
        }

        #region 快速调整按钮对应的事件

        private void toolStripQuickAdjusting_Click(object sender, EventArgs e)
        {
            // The read only happens online. Offline, the check below uses whatever value the new
            // ServoParaVal starts with.
            var pval = new ServoParaVal("P2-01.0");
            if (ServoProject.SerialPortState)
            {//在线模式下，如果当前为自适应模式，则进入快速调整流程之前，提示用户当前为自适应模式，进入快速调整自动修改为自整定。
                ServoComm.Read(pval);
            }
            if (pval.Value == 1)
            {
                var dr = Utility.ShowAskMsg(Lang.Tr("当前为自适应模式，点击确认将自动") + "\r\n" + Lang.Tr("修改为自整定模式（驱动器需要重新") + "\r\n" + Lang.Tr("上电），点击取消将退出该功能。"));
                if (dr != DialogResult.OK) { return; }
                // On confirmation, 0 is written to the drive before the window opens.
                pval.Value = 0;
                ServoComm.Write(pval);
            }

            // Quick adjust is shown modeless, so the document windows are disabled here, and other
            // handlers refuse to open their windows while it exists.
            ParameterForm.Instance.Enabled = false; CurveInterface.Instance.Enabled = false; MechanicalPropertyForm.Instance.Enabled = false;
            QuickAdjustingForm.Instance.Show();
        }

        #endregion

        #region 增益调整按键对应的事件

        private void toolStripAutoTuring_Click(object sender, EventArgs e)
        {
            // Firmware before 360A gets OldAutotuneForm; 360A onward and offline browsing get
            // AutotuneForm. Both are modal, with a wait cursor while they open.
            switch (JudgeEnterAutoTuneForm()) {
                case ReturnCode.wrongSerial:
                    Utility.ShowInfoMsg(Lang.Tr("该系列机型不支持自整定功能！")); break;
                case ReturnCode.svo_on:
                    Utility.ShowInfoMsg(Lang.Tr("请先关闭使能！")); break;
                case ReturnCode.alarm:
                    Utility.ShowInfoMsg(Lang.Tr("请先清除报警！")); break;
                case ReturnCode.openQuickAdjust:
                    Utility.ShowInfoMsg(Lang.Tr("请先关闭快速调整！")); break;
                case ReturnCode.success_360A_before:
                    this.Cursor = Cursors.WaitCursor;
                    OldAutotuneForm.Instance.ShowDialog();
                    this.Cursor = Cursors.Arrow; break;
                case ReturnCode.success_360A_after:
                case ReturnCode.success_361B_after:
                    this.Cursor = Cursors.WaitCursor;
                    AutotuneForm.Instance.ShowDialog();
                    this.Cursor = Cursors.Arrow; break;
            }
        }

        #endregion

        #region 机械特性按键对应的事件

        private void toolStripMechanicalProperties_Click(object sender, EventArgs e)
        {
            // Only success_361B_after, which offline browsing also returns, opens the window; both
            // 360A results fall through to the default message.
            switch (JudgeEnterAutoTuneForm()) {
                case ReturnCode.wrongSerial:
                    Utility.ShowInfoMsg(Lang.Tr("该系列机型不支持机械特性功能！")); break;
                case ReturnCode.svo_on:
                    Utility.ShowInfoMsg(Lang.Tr("请先关闭使能！")); break;
                case ReturnCode.alarm:
                    Utility.ShowInfoMsg(Lang.Tr("请先清除报警！")); break;
                case ReturnCode.openQuickAdjust:
                    Utility.ShowInfoMsg(Lang.Tr("请先关闭快速调整！")); break;
                case ReturnCode.success_361B_after:
                    if (MechanicalPropertyForm.Instance.Pane != null) {
                        if (MechanicalPropertyForm.Instance.Pane.NestedDockingStatus.LogicalBounds.Width == 0) {
                            MechanicalPropertyForm.Instance.Dispose();//这个if判断是因为不显示机械特性的时候，界面会被隐藏，这就会导致第二次显示的时候参数会有问题，然后把win体释放掉，从新创建
                        }
                    }
                    MechanicalPropertyForm.Instance.Show(this.dockPanel1, DockState.Document); break;
                default:
                    Utility.ShowInfoMsg(Lang.Tr("机械特性功能只支持固件版本361B及之后的版本！"));break;
            }
        }

        #endregion

        #region --- 状态栏按键事件对应的函数

        private void 曲线采集ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try {
                if (QuickAdjustingForm.Instance.Created) {//打开快速调整的时候不能进入其他界面
                    Utility.ShowInfoMsg(Lang.Tr("请先关闭快速调整！"));return;
                }

                if (CurveInterface.Instance.Pane != null) {//当进入这里的时候，就证明曲线采集被关，那么isp4的判断下一次就不执行，会导致无法进入其他界面
                    if (CurveInterface.Instance.Pane.NestedDockingStatus.LogicalBounds.Width == 0) {
                        CurveInterface.Instance.Dispose();
                    }
                }
                CurveInterface.Instance.Show(this.dockPanel1, DockState.Document);//点击曲线采集之后，显示相关界面
            }
            catch (Exception ex){
                Utility.ShowErrMsg(ex.Message);
            }

        }
        
        private void 实时观测ToolStripMenuItem_Click(object sender, EventArgs e) {
            if (QuickAdjustingForm.Instance.Created) {
                Utility.ShowInfoMsg(Lang.Tr("请先关闭快速调整！"));return;
            }
            // Opens the modal real-time view only when RTsample_timesintervals returns true.
            if (RTMonitor.RTsample_timesintervals()) {
                Real_TimeMonitor.Instance.ShowDialog();
            }
        }

        #endregion

        #region  工具栏按键是否进入相应的显示窗体（Windows窗口）

        /// <summary>
        /// 参数配置
        /// </summary>
        private void toolStripParameterSet_Click(object sender, EventArgs e)
        {
            // A pane with zero logical width means the window was closed out of view, so it is
            // disposed and the next Instance access builds a new one.
            if (ParameterForm.Instance.Pane != null)
            {
                if (ParameterForm.Instance.Pane.NestedDockingStatus.LogicalBounds.Width == 0)
                {
                    ParameterForm.Instance.Dispose();
                }
            }

            // While quick adjust is open, the parameter window is shown disabled.
            if (QuickAdjustingForm.Instance.Created) { ParameterForm.Instance.Enabled = false; }
            ParameterForm.Instance.Show(this.dockPanel1, DockState.Document);
        }

        /// <summary>
        /// 参数比较
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ParaComparison.Instance.Show();
        }

        /// <summary>
        /// 监视器
        /// </summary>
        private void toolStripMonitor_Click(object sender, EventArgs e)
        {
            if (ServoMonitorForm.Instance.Pane != null)
            {
                if (ServoMonitorForm.Instance.Pane.NestedDockingStatus.LogicalBounds.Width == 0)
                {
                    ServoMonitorForm.Instance.Dispose();
                }
            }
            // With the parameter window visible, the monitor docks to its right at 30% of the
            // width, or joins the alarm window's pane as a tab when the alarm window is visible.
            // Otherwise it docks to the panel's right edge.
            if (ParameterForm.Instance.Visible)
            {
                if (!AlarmForm.Instance.Visible)
                {
                    ServoMonitorForm.Instance.Show(ParameterForm.Instance.Pane, DockAlignment.Right, 0.3);
                }
                else
                {
                    ServoMonitorForm.Instance.Show(AlarmForm.Instance.Pane, AlarmForm.Instance);
                }
            }
            else
            {
                ServoMonitorForm.Instance.Show(this.dockPanel1, DockState.DockRight);
            }
        }

        /// <summary>
        /// 警报
        /// </summary>
        private void toolStripAlarm_Click(object sender, EventArgs e)
        {
            if (AlarmForm.Instance.Pane != null)
            {
                if (AlarmForm.Instance.Pane.NestedDockingStatus.LogicalBounds.Width == 0)
                {
                    AlarmForm.Instance.Dispose();
                }
            }

            // Uses the same placement rule as the monitor, with the two windows' roles swapped.
            if (ParameterForm.Instance.Visible)
            {
                if (!ServoMonitorForm.Instance.Visible)
                {
                    AlarmForm.Instance.Show(ParameterForm.Instance.Pane, DockAlignment.Right, 0.3);
                }
                else
                {
                    AlarmForm.Instance.Show(ServoMonitorForm.Instance.Pane, ServoMonitorForm.Instance);
                }
            }
            else
            {
                AlarmForm.Instance.Show(this.dockPanel1, DockState.DockRight);
            }
        }

        /// <summary>
        /// 试运行
        /// </summary>
        private void toolStripTestRun_Click(object sender, EventArgs e)
        {
            // Test run is refused while the servo runs, an alarm is flagged or quick adjust is
            // open; these flags come from the polling timer.
            if (ServoProject.ServoState)
            {
                Utility.ShowInfoMsg(Lang.Tr("请先关闭外部使能")); return;
            }
            if (ServoProject.ServoAlarm)
            {
                Utility.ShowInfoMsg(Lang.Tr("请先清除报警")); return;
            }

            if (QuickAdjustingForm.Instance.Created)
            {
                Utility.ShowInfoMsg(Lang.Tr("请先关闭快速调整！")); return;
            }
            TestRunForm.Instance.ShowDialog();
        }

        #endregion

        #region 状态栏双击改变通信状态 伺服状态

        /// <summary>
        /// 双击改变驱动器的通讯状态
        /// </summary>
        private void toolStripStatusLabel1_DoubleClick(object sender, EventArgs e)
        {
            //双击改变驱动器的通讯状态，判断是否关闭驱动器的通讯。
            if (ServoProject.SerialPortState)
            {
                // Online, this is refused while test-run enable is on; otherwise polling stops and
                // the form goes offline. Offline, the double-click runs the same path as the
                // connect button.
                if (ServoProject.ServoEnable)
                {
                    Utility.ShowInfoMsg(Lang.Tr("请先关闭试运行使能")); return;
                }

                this.timer1.Stop(); ChangeControlState();
            }
            else
            {
                toolStripDriverCom_Click(sender, e);
            }
        }

        private void toolStripStatusLabel1_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void toolStripStatusLabel1_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 双击改变驱动器的伺服状态
        /// </summary>
        private void toolStripStatusLabel2_DoubleClick(object sender, EventArgs e)
        {
            if (ServoProject.ServoEnable)
            {
                Utility.ShowInfoMsg(Lang.Tr("请先关闭试运行使能")); return;
            }
            // Acts only online and only when P0-03 reads 2.
            if (!ServoProject.SerialPortState || ServoComm.Read(new ServoParaVal("P0-03")).Value != 2) { return; }
            var data = new short[1];
            // Reads one word at address 8453 and writes back 0 if it was 1, otherwise 1. The label
            // turns green when 1 was written; later polling recolours it from the drive status.
            ModbusComm.ReadWords(8453, data);
            var ison = data[0] == 1;
            ModbusComm.WriteWords(8453, ison ? new short[] { 0 } : new short[] { 1 });
            this.toolStripStatusLabel2.BackColor = ison ? SystemColors.Control : Color.Green;
        }

        private void toolStripStatusLabel2_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void toolStripStatusLabel2_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        #endregion

        /// <summary>
        /// 把当前正在使用的软件模式的文件保存下来
        /// 当打开的模式或者屏幕弹出的时候执行
        /// </summary>
        private static void SaveCurrentPgroupdata()
        {
            // Unlike the project save, this writes only the parameter data, as a single XML file.
            var sfd = new SaveFileDialog { Filter = "SVO|*.svo" };
            var timestr = DateTime.Now.ToString("yyyyMMddhhmmss");//保存文件名的时候加入时间戳，方便统计做文件的人次
            sfd.FileName = ServoProject.BackgroundProject.SData.SevroSerial + "_" +
                ServoProject.BackgroundProject.SData.FileVersion + "_" + timestr;
            if (sfd.ShowDialog() != DialogResult.OK) { return; }
            var filepath = sfd.FileName;
            ServoProject.BackgroundProject.SData.Group = ServoProject.BackgroundProject.PgroupInfo;//保存的时候重新复制一份当前列表的给SData
            ServoInformation.Updatechangedpara(ServoProject.BackgroundProject.ModifiedParas,
                ServoProject.BackgroundProject.SData.Group);
            XMLFile.Write(ServoProject.BackgroundProject.SData, filepath);
        }

        /// <summary>
        /// 切换界面：驱动器窗口的 确认键和关闭键分配的处理函数  口
        /// </summary>
        private void ServoSeriesForm_ServoSerialOk() { //加上这一句是当背景工程的pro为空的时候，弹出窗口并没有弹出，导致无法执行下面语句。因为为空就不会因为有没有保存的参数而弹窗，背景串口不为空
            // Asks to save only when modified parameters exist; in either case the parameter
            // window is closed afterwards.
            if (ServoProject.BackgroundProject.ModifiedParas.Count != 0) {//这里做的判断背景工程（当前正在使用的工程文件）的修改过的参数不为零，就把当前参数保存到pro文件里面
                var dr = Utility.ShowAskMsg(Lang.Tr("是否保存当前参数？"));//这里点击关闭的话，参数配置的界面中之前修改的数据不会存入参数配置界面中，因为之后的句子执行了Inite
                if (dr == DialogResult.OK) {
                    SaveCurrentPgroupdata();
                }
            }
            ParameterForm.Instance.Close();//关闭窗体
            Application.DoEvents();//这里加上这一句是因为用弹出runtestform的时候页面不会关闭
        }

        /// <summary>
        /// 更新登录配置中的软件版本和日期
        /// </summary>
        private void UpDateLoginCon() {
            // Reads the JSON config from the parent of the executable folder, stamps the current
            // software version and date, and writes it back to the same path.
            LoginConfig lifconfig = new LoginConfig();
            JSONFile.Read(ref lifconfig, currentpath + "/../Loginconfig.ini");//对配置文件的获取放到登录页面防止崩溃
            lifconfig.CurDate = ServoProject.SoftCurrentDate;
            lifconfig.CurVersion = ServoProject.SoftCurrentVer;
            JSONFile.Write(lifconfig, currentpath + "/../Loginconfig.ini");
        }

    }
}
