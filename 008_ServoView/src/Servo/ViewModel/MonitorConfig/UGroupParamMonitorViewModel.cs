/*
 * Declares an empty view model with only a parameterless constructor.
 */
namespace Servo.ViewModel.MonitorConfig
{
    public class UGroupParamMonitorViewModel : BaseViewModel
    {
        public UGroupParamMonitorViewModel()
        {
        }

    }
}
