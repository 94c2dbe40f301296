/*
 * Declares a view model that adds nothing to BaseViewModel.
 */
namespace Servo.ViewModel.MotionConfig
{
    public class EmergencyStopViewModel : BaseViewModel
    {
    }
}
