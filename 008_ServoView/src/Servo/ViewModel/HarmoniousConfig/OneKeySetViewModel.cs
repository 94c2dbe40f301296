/*
 * Declares a view model with no members beyond those BaseViewModel provides.
 */
namespace Servo.ViewModel.HarmoniousConfig
{
    public class OneKeySetViewModel : BaseViewModel
    {
    }
}
