/*
 * User control that takes the drive setup wizard through six pages (WizardConnect,
 * WizardDriveInfo, MotorInfo, IdentifyPage2, LimitConfig and MotorDirection), showing one at a
 * time inside _content while the step bar _sbar marks the current step. InitEvents binds view
 * models to the drive-info and limit pages, then InitSteps initialises every page, builds the step
 * labels from each page's SubTitle and shows page 0. Every page switch goes through the
 * CurrentIndex setter, which updates the step bar and the previous-step button. Next on the last
 * page moves on to the WizardHarmonious menu entry.
 */
using CustomView;

using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project;
using Servo.ViewModel.ParamConfig;

using ServoView.View.ParamConfig;
using ServoView.ViewModel.WizardViews;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardDrive.xaml 的交互逻辑
    /// </summary>
    public partial class WizardDrive : BaseUserCtrl
    {
        /// <summary>
        /// Linear-motor flag last read from the current project's DeviceInfo by InitPages.
        /// </summary>
        private bool _isLine;
        /// <summary>
        /// Write-only. Out-of-range values are ignored, so Last on page 0 (index -1) leaves the
        /// current page shown. Each switch calls the new page's InitEvents again before showing it.
        /// </summary>
        private int CurrentIndex
        {
            set
            {
                if (value < 0 || value >= _Pages.Count) return;
                _sbar.CurrentIndex = value;
                _curIndex = value;

                _btnLast.IsEnabled = _curIndex != 0;

                _Pages[_curIndex].InitEvents();

                _content.Children.Clear();
                _content.Children.Add(_Pages[_curIndex]);
                
                // ResetUI runs on the shown page only once the content host is taller than 90, the
                // same threshold OnRenderSizeChanged uses.
                if(_content.ActualHeight > 90)
                {
                    foreach (var c in _content.Children)
                    {
                        if (c is BaseUserCtrl ctrl)
                        {
                            ctrl.ResetUI();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pages in step order. An index into this list is the step index shown in _sbar.
        /// </summary>
        private List<BaseUserCtrl> _Pages = new List<BaseUserCtrl>();
        private int _curIndex;

        public WizardDrive()
        {
            InitializeComponent();

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;

            _Pages.Clear();
            _Pages.Add(new WizardConnect());
            _Pages.Add(new WizardDriveInfo());
            _Pages.Add(new MotorInfo());
            _Pages.Add(new IdentifyPage2());
            _Pages.Add(new LimitConfig());
            _Pages.Add(new MotorDirection());
            // Device changes refresh _isLine through InitPages.
            ServoEvents.DeviceChanged += InitPages;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            _btnLast.Content = Servo.Resources.Properties.Resources.LastStep;
            _btnNext.Content = Servo.Resources.Properties.Resources.NextStep;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Each shown child gets this control's height minus 90, so 600 gives 510. At 90 or
            // less nothing is resized, which avoids zero or negative heights.
            if (sizeInfo.NewSize.Height <= 90) return;
            foreach (Control c in _content.Children)
            {
                c.Height = sizeInfo.NewSize.Height - 90;
                c.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        private void Last_Click(object sender, RoutedEventArgs e)
        {
            CurrentIndex = _curIndex - 1;
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            if (_curIndex == _Pages.Count - 1)
            {
                // From the last page, Next simulates a click on the WizardHarmonious entry of the
                // left menu, if a left menu is set.
                ViewHelper.LeftMenu?.VirtualClick("WizardHarmonious", true);
            }
            else
            {
                CurrentIndex = _curIndex + 1;
            }
        }

        public override void InitEvents()
        {
            // Index 1 is WizardDriveInfo, so reordering the constructor's list changes which page
            // gets the shared WizardConnectViewModel.
            _Pages[1].DataContext = WizardConnectViewModel.Instance;
            // The limit page is found by type rather than by index and gets a new LimitViewModel
            // on each InitEvents call.
            var limit = _Pages.FirstOrDefault(x => x is LimitConfig);
            if (limit != null)
                limit.DataContext = new LimitViewModel();
            InitSteps();
        }

        /// <summary>
        /// Initialises every page, not only the visible one, and turns each SubTitle into a
        /// localised step label.
        /// </summary>
        private void InitSteps()
        {
            List<string> _steps = new List<string>();
            _Pages.ForEach(x =>
            {
                x.InitEvents();
                // A SubTitle such as "A-B" uses the part after the first hyphen ("B") as the
                // resource key. "X-Y-Z" gives "Y". Without a hyphen the whole SubTitle is the key.
                string rkey = x.SubTitle.Contains("-") ? x.SubTitle.Split('-')[1] : x.SubTitle;
                _steps.Add(LanguageManager.Instance.GetResoucesString(rkey));
            });
            _sbar.ItemsSource = _steps;
            _sbar.CurrentIndex = 0;
            // Shows page 0 through the setter, which calls page 0's InitEvents once more after the
            // loop above.
            CurrentIndex = 0;
        }

        private void InitPages(object sender, EventArgs e)
        {
            // Returns without change when fewer than three pages are loaded.
            if (_Pages.Count < 3) return;

            // When there is no current project, the motor counts as not linear (false).
            var newIsLine = ProjectManager.Instance.CurrentProject?.DeviceInfo.IsLinerMotor ?? false;
            if (_isLine != newIsLine)
            {
                _isLine = newIsLine;
            }
        }

        public override void DisposeEvents()
        {
            // Disposes the events of all pages, matching InitSteps, which initialises all of them.
            _Pages.ForEach(x =>
            {
                x.DisposeEvents();
            });
        }

        public override void DisposeDatas()
        {
            // Releases only the pages' events. This class holds no other data to release.
            DisposeEvents();
        }
    }
}
