/*
 * Empty view model deriving from BaseViewModel, with no members of its own.
 */
namespace Servo.ViewModel.HarmoniousConfig
{
    public class AutoGainViewModel : BaseViewModel
    {

    }
}
