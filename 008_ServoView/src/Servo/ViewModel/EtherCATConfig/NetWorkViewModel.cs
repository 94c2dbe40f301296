/*
 * Declares a view model with no members beyond those BaseViewModel provides.
 */
namespace Servo.ViewModel.EtherCATConfig
{
    public class NetWorkViewModel : BaseViewModel
    {
    }
}
