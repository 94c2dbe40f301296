/*
 * Sets up a five-step tuning wizard. Steps holds the step headers and Pages holds one user control
 * per step in the same order, and ActiveIndex selects both. Pages move the wizard by calling
 * UpdateIndex, which is passed to them as a callback. The last three pages share one
 * RegulateViewModel. InitData and DisposeData attach and detach the ParamsLoaded handler and the
 * pages' events, so they are meant to be called in pairs.
 */
using MaterialDesignExtensions.Model;
using Servo.BaseTool;
using ServoView;
using ServoView.View;
using ServoView.View.HarmoniousConfig;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class AutoInertiaViewModel : BaseViewModel
    {

        public bool IsViewEnabled { get; set; }
        public ObservableCollection<Step> Steps { get; set; } = new ObservableCollection<Step>();
        public ObservableCollection<BaseUserCtrl> Pages { get; set; } = new ObservableCollection<BaseUserCtrl>();
        private int _activeIndex = 0;

        public int ActiveIndex { get => _activeIndex; set { _activeIndex = value; RaisePropertyChanged(nameof(ActiveIndex)); } }
        /// <summary>
        /// Counts the steps. Steps is filled before Pages, so InertiaSet receives 5 here.
        /// </summary>
        public int MaxStep => Steps?.Count ?? 0;

        /// <summary>
        /// Starts at 3, but the constructor's UpdateIndex(0) sets it to 0 before any use.
        /// </summary>
        int _readIndex = 3;

        public AutoInertiaViewModel(bool isWizard = false)
        {
            Steps.Clear();
            Steps.Add(new Step() { Header = new StepTitleHeader { FirstLevelTitle = "Step 1", }, Content = new ScheduleConfigStepModel("配置行程") });
            Steps.Add(new Step() { Header = new StepTitleHeader { FirstLevelTitle = "Step 2", }, Content = new ScheduleConfigStepModel("惯量辨识") });
            Steps.Add(new Step() { Header = new StepTitleHeader { FirstLevelTitle = "Step 3", }, Content = new ScheduleConfigStepModel("整定参数配置") });
            Steps.Add(new Step() { Header = new StepTitleHeader { FirstLevelTitle = "Step 4", }, Content = new ScheduleConfigStepModel("参数配置") });
            Steps.Add(new Step() { Header = new StepTitleHeader { FirstLevelTitle = "Step 5", }, Content = new ScheduleConfigStepModel("自整定") });
            RaisePropertyChanged(nameof(Steps));
            // This one instance is the DataContext of the last three pages, so their settings and
            // their IsStarted state are shared.
            var vm = new RegulateViewModel(UpdateIndex);
            Pages.Clear();
            Pages.Add(new ScheduleConfig(UpdateIndex));
            Pages.Add(new InertiaSet(UpdateIndex, MaxStep));
            Pages.Add(new RegulateParams(UpdateIndex) { DataContext = vm });
            Pages.Add(new RegulateSet(isWizard) { DataContext = vm });
            Pages.Add(new AutoRegulate(isWizard) { DataContext = vm });
            RaisePropertyChanged(nameof(Pages));

            vm.IsStarted += (s, e) =>
            {
                // BeginInvoke runs the change on the UI thread, whatever thread raises IsStarted.
                // Every page except AutoRegulate takes the event's value as its IsEnabled.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    foreach (BaseUserCtrl item in Pages)
                    {
                        if (item is AutoRegulate)
                            continue;
                        item.IsEnabled = e;
                    }
                });
            };

            UpdateIndex(0);
        }

        /// <summary>
        /// 修改当前页面
        /// </summary>
        protected virtual bool UpdateIndex(int index)
        {
            // An index outside 0..Count-1 returns false and leaves ActiveIndex and the step states
            // unchanged. With five steps, 5 and -1 are both rejected.
            if (index < 0 || index >= Steps.Count)
                return false;
            ActiveIndex = index;
            _readIndex = index;
            // Steps up to the index are enabled and later ones are disabled. Index 2 enables steps
            // 0–2 and disables 3 and 4, and going back to 1 disables step 2 again.
            for (int i = 0; i < Steps.Count; i++)
            {
                if (i <= _readIndex)
                {
                    Steps[i].IsEnabled = true;
                }
                else
                {
                    Steps[i].IsEnabled = false;
                }
            }
            return true;
        }


        public virtual void InitData()
        {
            IsViewEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            RaisePropertyChanged(nameof(IsViewEnabled));
            // Calling InitData twice without a DisposeData in between attaches ReLoadParams twice.
            ServoEvents.ParamsLoaded += ReLoadParams;
            ReLoadParams(null, null);
            // Clears the travel limits and the manual flag left by an earlier run, before the
            // pages initialize.
            ScheduleConfigItems.PP = 0;
            ScheduleConfigItems.PN = 0;
            ScheduleConfigItems.IsManual = false;
            foreach (BaseUserCtrl item in Pages)
            {
                item.InitEvents();
            }
            // Every initialization restarts the wizard at the first step.
            UpdateIndex(0);
        }

        public void DisposeData()
        {
            ServoEvents.ParamsLoaded -= ReLoadParams;
            foreach (BaseUserCtrl item in Pages)
            {
                item.DisposeEvents();
            }
        }

        private void ReLoadParams(object s, EventArgs e)
        {
            IsViewEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            RaisePropertyChanged(nameof(IsViewEnabled));

        }
    }



    /// <summary>
    /// Holds the text of one wizard step. Its setter raises a change, so a bound header updates.
    /// </summary>
    public class ScheduleConfigStepModel : BaseViewModel
    {
        string _content;
        public System.String Content { get => _content; set { _content = value; RaisePropertyChanged(nameof(Content)); } }
        public ScheduleConfigStepModel(string content = "")
        {
            Content = content;
        }
    }
}
