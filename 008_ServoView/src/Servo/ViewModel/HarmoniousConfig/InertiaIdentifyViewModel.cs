using MaterialDesignExtensions.Model;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using ServoView.View.HarmoniousConfig;

namespace Servo.ViewModel.HarmoniousConfig
{
    /// <summary>
    /// Reuses the auto-inertia wizard but replaces its steps and pages with a two-step flow:
    /// configure travel, then identify inertia.
    /// </summary>
    public class InertiaIdentifyViewModel : AutoInertiaViewModel
    {
        public InertiaIdentifyViewModel() : base(false)
        {
            // Steps and Pages are paired by position, so both lists must keep the same order and
            // count.
            Steps.Clear();
            Steps.Add(new Step()
            {
                Header = new StepTitleHeader() { FirstLevelTitle = "Step 1" },
                Content = new ScheduleConfigStepModel("配置行程")
            });
            Steps.Add(new Step() { Header = new StepTitleHeader() { FirstLevelTitle = "Step 2" }, Content = new ScheduleConfigStepModel("惯量辨识") });
            RaisePropertyChanged("Steps");

            Pages.Clear();
            Pages.Add(new ScheduleConfig(UpdateIndex));
            // Only the last page receives MaxStep.
            Pages.Add(new InertiaSet(UpdateIndex, MaxStep));
        }

        /// <summary>
        /// Raised with 0 when the travel step is done and with 1 when inertia identification
        /// finishes.
        /// </summary>
        public EventHandler<IntEventArgs> TabFinished;

        /// <summary>
        /// The travel was set by hand, so the limits are not computed.
        /// </summary>
        public bool IsManualConfig => ScheduleConfigItems.IsManual;

        public long PN
        {
            get => ScheduleConfigItems.PN;
            set => ScheduleConfigItems.PN = value;
        }

        public long PP
        {
            get => ScheduleConfigItems.PP;
            set => ScheduleConfigItems.PP = value;
        }

        /// <summary>
        /// The travel step's model (first page).
        /// </summary>
        public ScheduleConfigViewModel Schedule => (Pages.FirstOrDefault() as ScheduleConfig)?.Model;

        /// <summary>
        /// Pages report a finished step by asking for the next one.
        /// </summary>
        protected override bool UpdateIndex(int index)
        {
            if (index > 0)
                TabFinished?.Invoke(this, new IntEventArgs(index - 1));
            return base.UpdateIndex(index);
        }

        public void InitFormShow()
        {
            Schedule?.InitFormShow();
        }

        public void R_MouseDown()
        {
            Schedule?.R_MouseDown();
        }

        public void F_MouseDown()
        {
            Schedule?.F_MouseDown();
        }

        public void MouseUp()
        {
            Schedule?.MouseUp();
        }
    }
}
