/*
 * Declares an empty view model with only a parameterless constructor.
 */
namespace Servo.ViewModel.HarmoniousConfig
{
    public class ARestrainViewModel : BaseViewModel
    {
        public ARestrainViewModel()
        {
        }
    }
}
