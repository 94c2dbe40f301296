/*
 * A control for jogging and limits. It creates its own ScheduleConfigViewModel, passing in the
 * updateIndex callback, initializes it at once and binds it as the DataContext. Pressing a jog
 * button calls R_MouseDown or F_MouseDown on the view model, and releasing calls MouseUp, so the
 * two form a pair. Captions come from LanguageManager keys and Resources strings and are rebuilt
 * on each language change. The view model's data is released on Unloaded or through DisposeEvents
 * and DisposeDatas, and InitEvents calls InitData again.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static System.Net.Mime.MediaTypeNames;



namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// ScheduleConfig.xaml 的交互逻辑
    /// </summary>
    public partial class ScheduleConfig : BaseUserCtrl
    {
        #region 点动模式Model
        /// <summary>
        /// This is the same instance that becomes DataContext. The handlers below read DataContext
        /// instead, so they act on whatever view model is bound at the time.
        /// </summary>
        public ScheduleConfigViewModel Model;
        #endregion



        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleConfig(Func<int,bool> updateIndex)
        {
            InitializeComponent();
            Model = new ScheduleConfigViewModel(updateIndex);
            // InitData runs here before binding. Nothing else in this class calls it again unless
            // InitEvents is used.
            Model.InitData();
            DataContext = Model;
            // Unloaded releases the model's data. Loaded has no matching handler, so a control
            // that is shown again relies on InitEvents to call InitData.
            Unloaded += (s, e) => Model.DisposeData();
            this.InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }
        #endregion



        #region 切换语言
        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            this.InitText();
        }
        #endregion



        #region 初始化文本
        /// <summary>
        /// 初始化文本
        /// </summary>
        private void InitText()
        {
            // Header texts for the two tabs: manual setup and jog configuration.
            tb1.Header = LanguageManager.Instance.GetResoucesString("手动设置");
            tb2.Header = LanguageManager.Instance.GetResoucesString("点动配置");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("行程圈数：");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("运动方向：");
            // The direction radio buttons use Resources strings directly instead of
            // LanguageManager keys.
            rb1.Content = Servo.Resources.Properties.Resources.ForwardDirection;
            rb2.Content = Servo.Resources.Properties.Resources.ReverseDirection;
            btnOk.Content = Servo.Resources.Properties.Resources.TxtOK;
            lbl3.Content = LanguageManager.Instance.GetResoucesString("限位运动速度：");
            tg1.Content = Servo.Resources.Properties.Resources.ServoEnable;
            lbl4.Content = LanguageManager.Instance.GetResoucesString("软件反向限位：");
            btn2.Content = Servo.Resources.Properties.Resources.TxtOK;
            lbl5.Content = LanguageManager.Instance.GetResoucesString("软件正向限位：");
            btn3.Content = Servo.Resources.Properties.Resources.TxtOK;
            btn4.Content = Servo.Resources.Properties.Resources.Reverse;
            btn5.Content = Servo.Resources.Properties.Resources.Forward;
            // These keys carry their units and a full-width colon inside the key string itself,
            // unlike the labels in RegulateParams.
            lbl6.Content = LanguageManager.Instance.GetResoucesString("回归速度(0.1rpm)：");
            lbl7.Content = LanguageManager.Instance.GetResoucesString("回归加速度(ms)：");
            btn6.Content = Servo.Resources.Properties.Resources.TxtOK;
        }
        #endregion



        #region 反向点动
        /// <summary>
        /// 反向点动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BR_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the reverse button starts a reverse jog. It is stopped only when
            // Button_MouseUp reaches MouseUp.
            if (DataContext != null)
            {
                Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel viewModel = DataContext as Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel;
                viewModel?.R_MouseDown();
            }
        }
        #endregion



        #region 正向点动
        /// <summary>
        /// 正向点动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BF_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The forward counterpart of BR_MouseDown; Button_MouseUp stops it in the same way.
            if (DataContext != null)
            {
                Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel viewModel = DataContext as Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel;
                viewModel?.F_MouseDown();
            }
        }
        #endregion



        #region 点动停止
        /// <summary>
        /// 点动停止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // One shared release handler stops jogging in either direction.
            if (DataContext != null)
            {
                Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel viewModel = DataContext as Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel;
                viewModel?.MouseUp();
            }
        }
        #endregion



        #region 事件注册
        /// <summary>
        /// 事件注册
        /// </summary>
        public override void InitEvents()
        {
            // Calls InitData on whatever ScheduleConfigViewModel is currently bound, which may be
            // the second call on Model after the constructor's.
            if (DataContext != null)
            {
                Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel viewmodel = DataContext as Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel;
                viewmodel?.InitData();
            }
        }
        #endregion



        #region 注销事件
        /// <summary>
        /// 注销事件
        /// </summary>
        public override void DisposeEvents()
        {
            // Matches the Unloaded handler: both end in DisposeData on the bound view model.
            if (DataContext != null)
            {
                Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel viewmodel = DataContext as Servo.ViewModel.HarmoniousConfig.ScheduleConfigViewModel;
                viewmodel?.DisposeData();
            }
        }
        #endregion



        #region 注销事件
        /// <summary>
        /// 注销事件
        /// </summary>
        public override void DisposeDatas()
        {
            // Releasing this control's data means only disposing the view model through
            // DisposeEvents.
            this.DisposeEvents();
        }
        #endregion


    }
}
