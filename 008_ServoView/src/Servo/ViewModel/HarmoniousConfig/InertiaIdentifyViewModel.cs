using MaterialDesignExtensions.Model;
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
    }
}
