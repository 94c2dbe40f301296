/*
 * Hosts the auto-tuning wizard, which holds one page: an inertia identification view whose view
 * model is created with true. InitEvents initialises the pages, fills the step bar from their
 * subtitles and shows the first page through the private CurrentIndex setter. Last and Next move
 * between pages. Next on the last page asks the left menu to open "WizardApplication", which
 * chains this wizard into the application wizard.
 */
using CustomView;
using Servo.BaseTool.Events;
using Servo.BaseTool;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using ServoView.View.HarmoniousConfig;
using Servo.ViewModel.HarmoniousConfig;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardAutoTune.xaml 的交互逻辑
    /// </summary>
    public partial class WizardAutoTune : BaseUserCtrl
    {
        public WizardAutoTune()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
            _Pages.Clear();
            // The page list is built once here, not in InitEvents, so the same page instance is
            // reused each time the wizard is entered.
            _Pages.Add(new AutoInertiaIdentifyConfig() { DataContext = new AutoInertiaViewModel(true) });
        }

        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {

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
        #region private fields
        private int CurrentIndex
        {
            set
            {
                // Out-of-range values are ignored, so with one page the Last button never changes
                // the page.
                if (value < 0 || value >= _Pages.Count)
                    return;
                _sbar.CurrentIndex = value;
                _curIndex = value;
                _btnLast.IsEnabled = _curIndex != 0;
                _content.Children.Clear();
                // Only swaps the hosted page; no initDatas, ResetUI or alignment change is applied
                // to it.
                _content.Children.Add(_Pages[_curIndex]);
              
            }
        }
        private List<BaseUserCtrl> _Pages = new List<BaseUserCtrl>();
        private int _curIndex = 0;
        #endregion
        #region
        private void Last_Click(object sender, RoutedEventArgs e)
        {
          
                CurrentIndex = _curIndex - 1;
           
          
        }
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            // With the single page this branch is always taken, so Next goes straight on to the
            // application wizard.
            if (_curIndex == _Pages.Count - 1)
            {
                ViewHelper.LeftMenu?.VirtualClick("WizardApplication", true);
                return;
            }
            CurrentIndex = _curIndex + 1;
        }

        #endregion

        public override void InitEvents()
        {
            List<string> _steps = new List<string>();
            _Pages.ForEach(x =>
            {
                x.InitEvents();
                // The part after the first dash is the resource key, for example "1-Inertia" gives
                // "Inertia".
                var t = x.SubTitle.Contains("-") ? x.SubTitle.Split('-')[1] : x.SubTitle;
                _steps.Add(LanguageManager.Instance.GetResoucesString(t));
            });
            this._sbar.ItemsSource = _steps;
            _sbar.CurrentIndex = 0;
            // Shows page 0 after the step bar has been filled.
            CurrentIndex = 0;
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
            DisposeEvents();
        }
    }
}
