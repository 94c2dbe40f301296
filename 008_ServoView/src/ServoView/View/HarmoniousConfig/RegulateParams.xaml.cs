/*
 * A tuning-parameter control that builds its label captions from LanguageManager lookups. It keeps
 * them current by handling LanguageChanged only while the control is loaded. InitEvents finds a
 * RegulateViewModel in DataContext and calls its InitData. If DataContext holds anything else,
 * InitEvents does nothing.
 */
using Servo.BaseTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;



namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// RegulateParams.xaml 的交互逻辑
    /// </summary>
    public partial class RegulateParams : BaseUserCtrl
    {
        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public RegulateParams(Func<int, bool> updateIndex)
        {
            InitializeComponent();
            this.InitText();
            // This first subscription covers language changes that happen before the control first
            // loads.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            Loaded += (s, e) =>
            {
                // The handler is removed before it is added, so the first load does not register
                // it a second time on top of the constructor's subscription. Without the removal,
                // InitText would run twice for each language change.
                LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
                LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
                // Text is refreshed on each load because changes made while unloaded were not
                // received.
                this.InitText();
            };
            // Unloaded drops the handler, so a detached control no longer responds to
            // LanguageChanged.
            Unloaded += (s, e) => LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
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
            // The Chinese strings are lookup keys. The colon is added after the lookup, so
            // translations do not need to include it.
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("整定方式") + ":";
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("模式设定") + ":";
            this.lbl6.Content = LanguageManager.Instance.GetResoucesString("负载类型") + ":";
            this.lbl7.Content = LanguageManager.Instance.GetResoucesString("最高速度") + ":";
            this.btn1.Content = Servo.Resources.Properties.Resources.TxtOK;
        }
        #endregion



        #region 阻止ComboBox选择变化事件继续冒泡
        /// <summary>
        /// 阻止ComboBox选择变化事件继续冒泡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled stops SelectionChanged from bubbling, so ancestor elements
            // do not see combo box changes as their own selection changes.
            e.Handled = true;
        }
        #endregion



        #region 事件注册
        /// <summary>
        /// 事件注册
        /// </summary>
        public override void InitEvents()
        {
            if (DataContext != null)
            {
                Servo.ViewModel.HarmoniousConfig.RegulateViewModel viewModel = DataContext as Servo.ViewModel.HarmoniousConfig.RegulateViewModel;
                viewModel?.InitData();
            }
        }
        #endregion



        
    }
}
