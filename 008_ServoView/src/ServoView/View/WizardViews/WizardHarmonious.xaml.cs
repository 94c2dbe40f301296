/*
 * User control that steps through four tuning pages (InertiaIdentifyConfig, RigidSelectConfig,
 * WizardMechanicalConfig and ResonateRestrainConfig), showing one at a time in _content while the
 * step bar _sbar tracks progress. InitEvents reuses view models stored in
 * MainWindowModel.Instance.Models for the first two pages when they are present. InitSteps then
 * calls initDatas and InitEvents on every page, builds the step labels and shows page 0.
 * Navigation goes through the CurrentIndex setter, and Next on the last page clicks the
 * WizardAutoTune menu entry. The mechanical page is the only child given an explicit height, both
 * on load and on resize.
 */
using CustomView;

using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.ViewModel;

using ServoView.View.HarmoniousConfig;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardHarmonious.xaml 的交互逻辑
    /// </summary>
    public partial class WizardHarmonious : BaseUserCtrl
    {
        /// <summary>
        /// Write-only. Indices outside 0..Count-1 are ignored. Unlike the drive wizard, a page
        /// switch does not call the page's InitEvents, because pages are initialised once in
        /// InitSteps.
        /// </summary>
        private int CurrentIndex
        {
            set
            {
                if (value < 0 || value >= _Pages.Count) return;

                _sbar.CurrentIndex = value;
                _curIndex = value;

                _btnLast.IsEnabled = _curIndex != 0;

                _content.Children.Clear();
                _content.Children.Add(_Pages[_curIndex]);
                // Once the content host is taller than 90, the shown page is vertically centred.
                if(_content.ActualHeight > 90)
                {
                    foreach (var c in _content.Children)
                    {
                        (c as Control).VerticalAlignment = VerticalAlignment.Center;
                    }
                }
            }
        }

        /// <summary>
        /// Pages in step order. Indices 0 and 1 are the pages whose DataContext InitEvents may
        /// replace.
        /// </summary>
        private List<BaseUserCtrl> _Pages = new List<BaseUserCtrl>();
        private int _curIndex;

        public WizardHarmonious()
        {
            InitializeComponent();

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;

            _Pages.Clear();
            _Pages.Add(new InertiaIdentifyConfig());
            _Pages.Add(new RigidSelectConfig());
            _Pages.Add(new WizardMechanicalConfig());
            _Pages.Add(new ResonateRestrainConfig());

            // On load, sizes the mechanical page if it is already the shown child.
            Loaded += WizardHarmonious_Loaded;
        }

        private void WizardHarmonious_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is resized until layout gives _content more than 90. An ActualHeight of 500,
            // for example, makes the mechanical page 410 tall.
            if(_content.ActualHeight <= 90) return;
            foreach (var c in _content.Children)
            {
                if(c is WizardMechanicalConfig mc)
                {
                    mc.Height = _content.ActualHeight - 90;
                }
            }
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
            // On resize this control's new height is used rather than _content's. A height of 700
            // gives the mechanical page 610, and every shown child is centred.
            if (sizeInfo.NewSize.Height <= 90) return;
            foreach (Control c in _content.Children)
            {
                if (c is WizardMechanicalConfig mc)
                {
                     mc.Height = sizeInfo.NewSize.Height - 90;
                }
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
                // After the last page, Next simulates a click on the WizardAutoTune menu entry, if
                // a left menu is set.
                ViewHelper.LeftMenu?.VirtualClick("WizardAutoTune", true);
            }
            else
            {
                CurrentIndex = _curIndex + 1;
            }
        }

        public override void InitEvents()
        {
            // Models are keyed by page type name. When Models is null or lacks the key, the page
            // keeps the DataContext it already had.
            if (MainWindowModel.Instance.Models?.ContainsKey(nameof(InertiaIdentifyConfig)) ?? false)
                _Pages[0].DataContext = MainWindowModel.Instance.Models[nameof(InertiaIdentifyConfig)];
            if (MainWindowModel.Instance.Models?.ContainsKey(nameof(RigidSelectConfig)) ?? false)
                _Pages[1].DataContext = MainWindowModel.Instance.Models[nameof(RigidSelectConfig)];
            InitSteps();
        }

        private void InitSteps()
        {
            List<string> _steps = new List<string>();
            _Pages.ForEach(x =>
            {
                // Each page gets initDatas before InitEvents, the pair that DisposeEvents below
                // undoes with DisposeDatas.
                x.initDatas();
                x.InitEvents();
                // Same key rule as the drive wizard: the text after the first hyphen is the
                // resource key, or the whole SubTitle when there is no hyphen.
                string rkey = x.SubTitle.Contains("-") ? x.SubTitle.Split('-')[1] : x.SubTitle;
                _steps.Add(LanguageManager.Instance.GetResoucesString(rkey));
            });
            _sbar.ItemsSource = _steps;
            _sbar.CurrentIndex = 0;
            CurrentIndex = 0;
        }

        public override void DisposeEvents()
        {
            // Disposing events here also disposes each page's data. InitEvents re-runs initDatas
            // for every page through InitSteps.
            _Pages.ForEach(x =>
            {
                x.DisposeEvents();
                x.DisposeDatas();
            });
        }

        public override void DisposeDatas()
        {
            // Same as DisposeEvents. Both release the events and data of every page.
            DisposeEvents();
        }
    }
}
