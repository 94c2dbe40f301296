/*
 * A tuning-settings control with captions from LanguageManager and a data grid whose height
 * follows the center dock. The constructor subscribes to LanguageChanged and CenterSizeChanged,
 * and Unloaded removes both. Loaded removes and then re-adds each one, so neither is ever
 * registered twice. Loaded also sizes the grid at once from the current CenterDoc size instead of
 * waiting for the next resize event.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// RegulateSet.xaml 的交互逻辑
    /// </summary>
    public partial class RegulateSet : BaseUserCtrl
    {
        /// <summary>
        /// Set from isWizard; when true, the grid loses a further 80 units of height.
        /// </summary>
        private bool _sizeFlag;


        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public RegulateSet(bool isWizard = false)
        {
            _sizeFlag = isWizard;
            InitializeComponent();
            this.InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            Loaded += RegulateSet_Loaded;
            Unloaded += (s, e) =>
            {
                LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
                ServoEvents.CenterSizeChanged -= Dock_SizeChanged;
            };
        }
        #endregion

        private void RegulateSet_Loaded(object sender, RoutedEventArgs e)
        {
            LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged -= Dock_SizeChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            this.InitText();
            var baseSize = ViewHelper.CenterDoc.RenderSize;
            // The dock height minus 35 is passed as HeightValue, and width values are ignored. For
            // example, a dock 635 high arrives here as 600.
            this.Dock_SizeChanged(null, new SizeEventArgs(0, 0, baseSize.Width, baseSize.Height - 35));
        }

        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // With HeightValue 600, the grid gets 445, or 365 in wizard mode. Results below 1
                // are clamped to 1.
                dg1?.SafeHeight(Math.Max(e.HeightValue - 155 - (_sizeFlag ? 80 : 0), 1));
            }));
        }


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
            this.chk1.Content = LanguageManager.Instance.GetResoucesString("默认参数整定");
            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("定位完成宽度设定值：");
        }
        #endregion


       

    }
}
