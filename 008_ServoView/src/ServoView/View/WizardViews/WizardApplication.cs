/*
 * Runs a step-by-step application wizard. InitEvents builds the page list: the WizardType page,
 * the control-type page, the digital IO page and, for linear motors, a return-to-zero page. It
 * then fills the step bar with each page's localized subtitle and shows the first page. The
 * private CurrentIndex setter is the one path for changing pages, and the Last and Next buttons
 * move through it. A mode of 3 from the first page adds the virtual IO page and other modes remove
 * it, while DeviceChanged adds or removes the return-to-zero page when the linear-motor flag
 * changes. InitEvents must run before navigating, since _Pages starts empty.
 */
using CustomView;
using Servo.BaseTool.Events;
using Servo.BaseTool;
using Servo.Project;
using Servo.Project.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Servo.ViewModel;
using ServoView.View.ParamConfig;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardApplication.xaml 的交互逻辑
    /// </summary>
    public partial class WizardApplication : BaseUserCtrl
    {
        public WizardApplication()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.DeviceChanged += InitPages;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this._btnLast.Content = Servo.Resources.Properties.Resources.LastStep;
            this._btnNext.Content = Servo.Resources.Properties.Resources.NextStep;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // At 90 or less the pages would get zero or negative height, so resizing is skipped.
            // Above it, each page gets the height minus 90, for example 600 gives 510.
            if (sizeInfo.NewSize.Height <= 90)
            {
                return;
            }
            foreach (Control item in _content.Children)
            {
                item.Height = sizeInfo.NewSize.Height - 90;
                item.VerticalAlignment = VerticalAlignment.Center;
            }
        }


        #region
        private void Last_Click(object sender, RoutedEventArgs e)
        {
            // Going back from the first page gives -1, which the setter ignores.
            CurrentIndex = _curIndex - 1;
        }
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            // On the last page, Next leaves the wizard by virtually clicking the
            // "FastControlConfig" menu entry instead of advancing.
            if (_curIndex == _Pages.Count - 1)
            {
                ViewHelper.LeftMenu?.VirtualClick("FastControlConfig", true);
                return;
            }
            CurrentIndex = _curIndex + 1;
        }

        #endregion
        #region private fields
        private int CurrentIndex
        {
            set
            {
                // Out-of-range values are dropped before any state changes, so a bad index never
                // clears the content area.
                if (value < 0 || value >= _Pages.Count)
                    return;
                _sbar.CurrentIndex = value;
                _curIndex = value;
                _btnLast.IsEnabled = _curIndex != 0;
                // Only the current page is hosted: the previous page is removed, the new one is
                // added and initDatas runs on it.
                _content.Children.Clear();
                _content.Children.Add(_Pages[_curIndex]);
                _Pages[_curIndex].initDatas();
                // ResetUI runs only once the content area is laid out taller than 90, the same
                // threshold OnRenderSizeChanged uses.
                if (_content.ActualHeight > 90)
                {
                    foreach (var item in _content.Children)
                    {
                        if (item is Control control && control is BaseUserCtrl ctrl)
                        {
                            ctrl.ResetUI();
                        }
                    }
                }
                // The first page is centred at its own size; every later page stretches to fill
                // the area.
                if (value == 0)
                {
                    _content.HorizontalAlignment = HorizontalAlignment.Center;
                    _content.VerticalAlignment = VerticalAlignment.Center;
                    return;
                }
                _content.HorizontalAlignment = HorizontalAlignment.Stretch;
                _content.VerticalAlignment = VerticalAlignment.Stretch;
            }
        }
        private List<BaseUserCtrl> _Pages = new List<BaseUserCtrl>();
        /// <summary>
        /// Records whether the pages were built for a linear motor, so InitPages acts only when
        /// that flag changes.
        /// </summary>
        private bool _isLine = false;

        private int _curIndex = 0;
        #endregion

        public override void InitEvents()
        {
            // Pages are recreated on each call, and the old instances are dropped from the list.
            _Pages.Clear();
            WizardType type = new WizardType();
            WizardControlType ctype = new WizardControlType();
            // The control-type page starts with type 2 until the first page reports a mode.
            ctype.InitType(2);
            VirtualIOConfig virtualIOConfig = new VirtualIOConfig() { };
            if (MainWindowModel.Instance.Models?.ContainsKey("VirtualIOConfig") == true)
            {
                virtualIOConfig.DataContext = MainWindowModel.Instance.Models["VirtualIOConfig"];
            }
            type.ModeChanged += delegate (object? s, IntEventArgs e)
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning==true)
                {
                    // With a running project, the mode is also written to parameter P0-00: 1 when
                    // the mode value is 1, otherwise 0.
                    ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-00", e.Value == 1 ? 1 : 0), true);
                }
                ctype.InitType(e.Value);
                if (e.Value == 3)
                {
                    if (!_Pages.Contains(virtualIOConfig))
                    {
                        // Index 2 places virtual IO right after the first two pages. The Contains
                        // check keeps it from being inserted twice.
                        _Pages.Insert(2, virtualIOConfig);
                        UpdateSteps();
                    }
                }
                else
                {
                    if (_Pages.Contains(virtualIOConfig))
                    {
                        _Pages.Remove(virtualIOConfig);
                        UpdateSteps();
                    }
                }
            };
            _Pages.Add(type);
            _Pages.Add(ctype);
            DigitIOConfig digitIO = new DigitIOConfig();
            digitIO.SetShowFlag(true);
            if (MainWindowModel.Instance.Models?.ContainsKey("DigitIOConfig") == true)
            {
                digitIO.DataContext = MainWindowModel.Instance.Models["DigitIOConfig"];
            }
            _Pages.Add(digitIO);
            if (ProjectManager.Instance.CurrentProject?.DeviceInfo?.IsLinerMotor == true)
            {
                _isLine = true;
                MotionConfig.ReturnZero returnZero = new MotionConfig.ReturnZero();
                if (MainWindowModel.Instance.Models?.ContainsKey("ReturnZero") == true)
                {
                    returnZero.DataContext = MainWindowModel.Instance.Models["ReturnZero"];
                }
                _Pages.Add(returnZero);
            }
            // UpdateSteps sets the step bar to step 0, and CurrentIndex = 0 then shows the first
            // page.
            UpdateSteps();
            CurrentIndex = 0;

        }
        private void InitPages(object? sender, EventArgs e)
        {
            // Nothing is adjusted until InitEvents has built the pages.
            if (_Pages.Count <= 0)
                return;
            var flag =
                ProjectManager.Instance.CurrentProject?.DeviceInfo?.IsLinerMotor == true;
            if (_isLine == flag)
            {
                return;
            }
            _isLine = flag;
            // The page list and the step bar are changed on the UI thread through the dispatcher's
            // synchronous Invoke.
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                if (flag)
                {
                    // The return-to-zero page is appended at the end and later inserts go to index
                    // 2, so checking the last page shows whether it is present.
                    if (_Pages.Last() is not MotionConfig.ReturnZero)
                    {
                        MotionConfig.ReturnZero returnZero = new MotionConfig.ReturnZero();
                        if (MainWindowModel.Instance.Models?.ContainsKey("ReturnZero") == true)
                        {
                            returnZero.DataContext = MainWindowModel.Instance.Models["ReturnZero"];
                        }
                        _Pages.Add(returnZero);
                        UpdateSteps();
                    }
                }
                else
                {
                    if (_Pages.Last() is MotionConfig.ReturnZero returnZero)
                    {
                        _Pages.Remove(returnZero);
                        UpdateSteps();
                    }
                }
            });
        }

        private void UpdateSteps()
        {
            List<string> _steps = new List<string>();
            // InitEvents runs on every page each time the steps are rebuilt, so adding one page
            // re-initialises all of them.
            _Pages.ForEach(x =>
            {
                x.InitEvents();
                // For a subtitle with a dash, only the part after the first dash is the resource
                // key. For example, "2-ControlType" gives "ControlType", and text after a second
                // dash is dropped.
                var t = x.SubTitle.Contains("-") ? x.SubTitle.Split('-')[1] : x.SubTitle;
                _steps.Add(LanguageManager.Instance.GetResoucesString(t));
            });
            this._sbar.ItemsSource = _steps;
            // Highlights the first step; _curIndex and the page shown are left as they are.
            _sbar.CurrentIndex = 0;
        }

        public override void DisposeEvents()
        {
            _Pages.ForEach(x =>
            {

                x.DisposeEvents();
            });
        }

        public override void DisposeDatas()
        {
            // Releasing data here means releasing each page's events.
            DisposeEvents();
        }
    }
}
