/*
 * Hosts a three-tab auto-tuning wizard whose data context is the shared AutoGainAdjustViewModel
 * singleton, and keeps the user moving through the tabs in order. The view model's _modeFlag
 * records how far the user has got. The tab handler checks that flag before it lets a later tab
 * open, and opening the first tab resets the flag to zero. On every load, the _config child's
 * model is handed to the singleton, and then InitData runs. Labels are refreshed whenever the
 * language changes, and the data grid height follows the size of the centre dock.
 */
using Servo.BaseTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// AutoGainConfig.xaml 的交互逻辑
    /// </summary>
    public partial class AutoGainConfig : BaseUserCtrl
    {
        public AutoGainConfig()
        {
            InitializeComponent();
            DataContext = Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance;
            // Only the _set group binds to the child model; the rest of the control stays bound to
            // the singleton.
            _set.DataContext = _config.Model;
            // The singleton is given this tab control so that view model code can reach the tabs
            // directly.
            Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance._TabControl = _tab;
            // Runs on every load, not only the first one, so the singleton is re-pointed at this
            // control's child model and reinitialised each time the control is shown.
            this.Loaded += (s, e) =>
            {
                Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance.ConfigModel = _config.Model;
                Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance.InitData();
            };

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            Servo.BaseTool.ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            Size s1 = ViewHelper.CenterDoc.RenderSize;
            // Sizes the grid once from the dock's current size, taking 35 off the height before
            // passing it on. For example, a dock height of 735 passes 700 to the handler.
            Dock_SizeChanged(null, new Servo.BaseTool.Events.SizeEventArgs(0, 0, s1.Width, s1.Height - 35));
        }
        /// <summary>
        /// 框架size改变时调用
        /// </summary>
        void Dock_SizeChanged(object sender, Servo.BaseTool.Events.SizeEventArgs e)
        {
            // Leaves 280 units for the content above the grid and clamps at zero. A height of 700
            // gives 420, and a height of 265 gives 0 instead of a negative value.
            dg1.Height = Math.Max(0, e.HeightValue - 280);
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        /// <summary>
        /// Looks up each caption through the language manager, and a few captions come from shared
        /// resource strings. The method is called again on every LanguageChanged event.
        /// </summary>
        private void InitText()
        {
            ti1.Header = LanguageManager.Instance.GetResoucesString("配置行程");
            ti2.Header = LanguageManager.Instance.GetResoucesString("整定配置");
            ti3.Header = LanguageManager.Instance.GetResoucesString("自整定");
            lbl1.Content = LanguageManager.Instance.GetResoucesString("惯量状态：");
            lbl2.Content = $"{LanguageManager.Instance.GetResoucesString("最高速度")}: ";
            lbl3.Content = LanguageManager.Instance.GetResoucesString("速度环增益：");
            this.btnOK.Content = Servo.Resources.Properties.Resources.TxtOK;

            this._set.Header = LanguageManager.Instance.GetResoucesString("Step3-惯量设定");
            this.gop1.Header = LanguageManager.Instance.GetResoucesString("Step4-整定参数配置");
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("整定方式") + ":";
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("模式设定") + ":";
            this.lbl6.Content = LanguageManager.Instance.GetResoucesString("负载类型") + ":";
            this.lbl7.Content = LanguageManager.Instance.GetResoucesString("最高速度") + ":";
            this.btn1.Content = Servo.Resources.Properties.Resources.TxtOK;

            this.chk1.Content = LanguageManager.Instance.GetResoucesString("默认参数整定");
            this.btn2.Content = LanguageManager.Instance.GetResoucesString("开始整定");
            this.btn3.Content = LanguageManager.Instance.GetResoucesString("退出整定");

            this.lbl8.Content = LanguageManager.Instance.GetResoucesString("状态寄存器") + ":";
            this.lbl9.Content = LanguageManager.Instance.GetResoucesString("当前状态") + ":";
            this.col1.Header = LanguageManager.Instance.GetResoucesString("更新参数");
            this.col2.Header = Servo.Resources.Properties.Resources.Numic;
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so inner selectors would also arrive here
        /// without the identity check. Setting SelectedIndex to send the user back raises this
        /// handler again with the lower index.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ReferenceEquals(e.OriginalSource, _tab))
                return;
            int index = _tab.SelectedIndex;
            if (index == 1)
            {
                // The second tab opens only once _modeFlag is above 0, meaning the travel
                // configuration is done.
                if (Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance._modeFlag <= 0)
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请配置行程！"));
                    e.Handled = true;
                    _tab.SelectedIndex = 0;
                    return;
                }
            }
            else if (index == 2)
            {
                if (Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance._modeFlag <= 0)
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请配置行程！"));
                    e.Handled = true;
                    _tab.SelectedIndex = 0;
                    return;
                }
                else if (Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance._modeFlag <= 1)
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请进行惯量设定。"));
                    e.Handled = true;
                    _tab.SelectedIndex = 1;
                    return;
                }
                else if (Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance._modeFlag <= 2)
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("请进行整定配置。"));
                    e.Handled = true;
                    _tab.SelectedIndex = 1;
                    return;
                }
            }
            // Choosing the first tab, whether by the user or by a redirect above, discards all
            // progress. The flag is reset, the config form is reinitialised and the parameters are
            // disabled.
            if (index == 0)
            {
                Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance._modeFlag = 0;
                Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance.ConfigModel?.InitFormShow();
                Servo.ViewModel.HarmoniousConfig.AutoGainAdjustViewModel.Instance.ParamsEnabled = false;
            }
        }

        /// <summary>
        /// Marks combo box selection changes as handled so they stop bubbling before they reach the
        /// tab control's SelectionChanged handler.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }


    }
}
