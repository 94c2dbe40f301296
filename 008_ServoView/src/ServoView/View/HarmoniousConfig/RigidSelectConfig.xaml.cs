/*
 * Code-behind for the rigidity-level tuning page. It fills every label, header and tooltip with
 * localized text at construction and again on each language change. Lifecycle work goes to a
 * RigidSelectViewModel found in DataContext: loading the control calls the view model's
 * InitEvents, and unloading calls its DisposeEvents. The InitEvents and DisposeEvents overrides
 * instead call InitData and DisposeData, and DisposeDatas goes through DisposeEvents. Two help
 * handlers show message boxes, and a toggle button shows or collapses dg1.
 */
using CustomView;
using Servo.BaseTool;
using Servo.Resources.Properties;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// 参数整定/响应性优先配置
    /// </summary>
    public partial class RigidSelectConfig : BaseUserCtrl
    {
        public RigidSelectConfig()
        {
            InitializeComponent();
            InitText();
            // Subscribed once per instance; each raise re-runs InitText so labels, headers and
            // tooltips follow the current language.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            // Loaded and Unloaded can each fire more than once as the control enters and leaves
            // the visual tree, so view-model event setup and teardown follow visibility rather
            // than construction.
            this.Loaded += RigidSelectConfig_Loaded;
            this.Unloaded += RigidSelectConfig_Unloaded;
        }

        /// <summary>
        /// 当用户视图从显示上移除是发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RigidSelectConfig_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // The as-cast gives null for any other DataContext type, so nothing is torn down
                // unless the view model is a RigidSelectViewModel.
                var vm = this.DataContext as RigidSelectViewModel;
                if (vm != null)
                {
                    vm.DisposeEvents();
                }
            }
        }

        /// <summary>
        /// 当 System.Windows.FrameworkElement 已经构造并添加到对象树时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RigidSelectConfig_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                var vm = this.DataContext as RigidSelectViewModel;
                if (vm != null)
                {
                    // Pairs with vm.DisposeEvents in the Unloaded handler.
                    vm.InitEvents();
                }
            }
        }

        /// <summary>
        /// 语言改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// 初始化文本
        /// </summary>
        private void InitText()
        {
            tg1.ToolTip = LanguageManager.Instance.GetResoucesString("展开/折叠参数");
            help1.ToolTip = LanguageManager.Instance.GetResoucesString("点击显示帮助");
            help2.ToolTip = LanguageManager.Instance.GetResoucesString("点击显示帮助");
            // The step descriptions are passed whole as lookup keys, embedded spaces included.
            lbl1.Content = LanguageManager.Instance.GetResoucesString("第一步：设定刚性等级    若机器产生较大噪声，则不宜继续增加刚性等级。增加刚性等级过程中，若产生共振，需要先消除共振，再尝试增加。");
            lbl2.Content = LanguageManager.Instance.GetResoucesString("第二步：微调参数           若刚性等级不满足使用需求，可以在所设刚性等级下修改响应性参数和刚性参数。一般仅需修改响应性参数P2-49。");
            gp.Header = LanguageManager.Instance.GetResoucesString("刚性等级设定");
            // The colon and space are appended after the lookup, so the key itself has no colon.
            lbl3.Content = LanguageManager.Instance.GetResoucesString("刚性等级") + ": ";
            gop1.Header = LanguageManager.Instance.GetResoucesString("推荐刚性等级");
            lbl4.Content = LanguageManager.Instance.GetResoucesString("大型机械");
            lbl5.Content = LanguageManager.Instance.GetResoucesString("同步带等刚性较低设备");
            lbl6.Content = LanguageManager.Instance.GetResoucesString("丝杆、直连等刚性较高设备");
            lbl7.Content = LanguageManager.Instance.GetResoucesString("小惯量、超高响应设备");
            gop2.Header = LanguageManager.Instance.GetResoucesString("参数微调");
            lbl8.Content = LanguageManager.Instance.GetResoucesString("响应性参数");
            help1.Content = Servo.Resources.Properties.Resources.Help;
            help2.Content = Servo.Resources.Properties.Resources.Help;
            // row1 to row4 and row5 to row8 receive the same four headers (SerialNo, Name, Numic,
            // Unit), one set for each parameter table.
            row1.Header = Servo.Resources.Properties.Resources.SerialNo;
            row2.Header = Servo.Resources.Properties.Resources.Name;
            row3.Header = Servo.Resources.Properties.Resources.Numic;
            row4.Header = Servo.Resources.Properties.Resources.Unit;
            btn1.Content = LanguageManager.Instance.GetResoucesString("参数编辑");
            btn2.Content = LanguageManager.Instance.GetResoucesString("参数写入");
            lbl9.Content = LanguageManager.Instance.GetResoucesString("刚性参数");
            row5.Header = Servo.Resources.Properties.Resources.SerialNo;
            row6.Header = Servo.Resources.Properties.Resources.Name;
            row7.Header = Servo.Resources.Properties.Resources.Numic;
            row8.Header = Servo.Resources.Properties.Resources.Unit;
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        public override void InitEvents()
        {
            if (this.DataContext != null)
            {
                var vm = this.DataContext as RigidSelectViewModel;
                if (vm != null)
                {
                    // This override calls InitData, not InitEvents; in this class the view model's
                    // InitEvents is reached only through the Loaded handler.
                    vm.InitData();
                }
            }
        }

        /// <summary>
        /// 销毁事件
        /// </summary>
        public override void DisposeEvents()
        {
            if (this.DataContext != null)
            {
                var vm = this.DataContext as RigidSelectViewModel;
                if (vm != null)
                {
                    // Calls DisposeData, while the Unloaded handler calls the view model's
                    // DisposeEvents instead.
                    vm.DisposeData();
                }
            }
        }

        /// <summary>
        /// 释放数据
        /// </summary>
        public override void DisposeDatas()
        {
            // Delegates to the DisposeEvents override, so releasing data ends in vm.DisposeData
            // when the DataContext is a RigidSelectViewModel.
            this.DisposeEvents();
        }

        /// <summary>
        /// 显示帮助信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowHelp1(object sender, MouseButtonEventArgs e)
        {
            // Two localized sentences are joined with CRLF so the message shows them on separate
            // lines.
            Message.Show(LanguageManager.Instance.GetResoucesString("若伺服响应性不满足，则增大P2-49；若该值过大，易产生超调。") +
                "\r\n" + LanguageManager.Instance.GetResoucesString("推荐设置范围1000～4000。"));
        }

        /// <summary>
        /// 显示帮助信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowHelp2(object sender, MouseButtonEventArgs e)
        {
            // Joins the lead-in text and the manual reference with CRLF so each appears on its own
            // line.
            Message.Show(LanguageManager.Instance.GetResoucesString("详细信息请查阅") +
                "\r\n" + LanguageManager.Instance.GetResoucesString("伺服使用手册-伺服增益的调整-手动调整-调整的增益参数。"));
        }

        /// <summary>
        /// 折叠和展开刚性参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tg1_Click(object sender, RoutedEventArgs e)
        {
            // The as-cast keeps the handler inert if the sender is not a ToggleButton.
            var tg = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (tg != null)
            {
                // IsChecked is a nullable bool, so only true shows dg1; false and the
                // indeterminate null both collapse it, and Collapsed also frees its layout space.
                dg1.Visibility = tg.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
