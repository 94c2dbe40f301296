/*
 * Gives each instance of this control its own inertia-identification view model, which drives the
 * travel setup and the safe-return steps. The view model is initialised on construction, released
 * on Unloaded, and initialised again on the next Loaded. Mouse down on either direction button and
 * mouse up are forwarded to the view model, so that motion follows the pressed button. Captions
 * are loaded from the language manager and reloaded when the language changes.
 */
using Servo.BaseTool;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// InertiaIdentifyAuto.xaml 的交互逻辑
    /// </summary>
    public partial class InertiaIdentifyAuto : BaseUserCtrl
    {
        /// <summary>
        /// This field is public so that a host control can reach the view model, for example to
        /// share it with its own bindings.
        /// </summary>
        public InertiaIdentifyViewModel Model;
        public InertiaIdentifyAuto()
        {
            InitializeComponent();
            // Each control instance makes its own view model. It is released on Unloaded and
            // initialised again when the control is loaded after an unload.
            Model = new InertiaIdentifyViewModel();
            Model.InitData();
            this.DataContext = Model;

            // The closure captures this flag. Because of it, the first Loaded after construction
            // does not call InitData a second time, since the constructor has already done so.
            bool released = false;
            this.Loaded += (s, e) =>
            {
                if (released)
                {
                    Model.InitData();
                    released = false;
                }
            };

            // DisposeData runs on every unload. Setting the flag makes the next load rebuild the
            // data instead of using a released model.
            this.Unloaded += (s, e) =>
            {
                Model.DisposeData();
                released = true;
            };

            gop1.IsEnabledChanged += (s, e) =>
            {
            };
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }
        /// <summary>
        /// Like the wizard's caption method, this mixes language-manager lookups with shared
        /// resource strings, and it is rerun on each LanguageChanged event.
        /// </summary>
        private void InitText()
        {
            this.gop1.Header = LanguageManager.Instance.GetResoucesString("Step1-选择行程配置方式，配置行程");
            this.tb1.Header = LanguageManager.Instance.GetResoucesString("手动设置");
            this.tb2.Header = LanguageManager.Instance.GetResoucesString("点动配置");

            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("行程圈数：");
            this.lbl2.Content = LanguageManager.Instance.GetResoucesString("运动方向：");
            this.rb1.Content = Servo.Resources.Properties.Resources.ForwardDirection;
            this.rb2.Content = Servo.Resources.Properties.Resources.ReverseDirection;
            this.btnOk.Content = Servo.Resources.Properties.Resources.TxtOK;
            this.lbl3.Content = LanguageManager.Instance.GetResoucesString("限位运动速度：");
            this.tg1.Content = Servo.Resources.Properties.Resources.ServoEnable;
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("软件反向限位：");
            this.btn2.Content = Servo.Resources.Properties.Resources.TxtOK;
            this.lbl5.Content = LanguageManager.Instance.GetResoucesString("软件正向限位：");
            this.btn3.Content = Servo.Resources.Properties.Resources.TxtOK;
            this.btn4.Content = Servo.Resources.Properties.Resources.Reverse;
            this.btn5.Content = Servo.Resources.Properties.Resources.Forward;

            this.gop2.Header = LanguageManager.Instance.GetResoucesString("Step2-回归安全位置");
            this.lbl6.Content = LanguageManager.Instance.GetResoucesString("回归速度(0.1rpm)：");
            this.lbl7.Content = LanguageManager.Instance.GetResoucesString("回归加速度(ms)：");
            this.btn6.Content = Servo.Resources.Properties.Resources.TxtOK;
        }

        /// <summary>
        /// The handler goes through DataContext rather than the Model field. If DataContext has
        /// been replaced by something other than an InertiaIdentifyViewModel, the press is ignored.
        /// </summary>
        private void BR_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null)
            {
                InertiaIdentifyViewModel model = this.DataContext as InertiaIdentifyViewModel;
                if (model != null)
                {
                    model.R_MouseDown();
                }
            }
        }

        /// <summary>
        /// This is the forward counterpart of the reverse handler, with the same DataContext check,
        /// and it starts the forward action.
        /// </summary>
        private void BF_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null)
            {
                InertiaIdentifyViewModel model = this.DataContext as InertiaIdentifyViewModel;
                if (model != null)
                {
                    model.F_MouseDown();
                }
            }
        }

        /// <summary>
        /// A single mouse-up handler ends the action started by either direction's mouse down, so
        /// both buttons must route their MouseUp events here.
        /// </summary>
        private void Button_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null)
            {
                InertiaIdentifyViewModel model = this.DataContext as InertiaIdentifyViewModel;
                if (model != null)
                {
                    model.MouseUp();
                }
            }
        }

    }
}
