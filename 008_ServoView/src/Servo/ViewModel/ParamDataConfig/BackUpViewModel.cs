namespace Servo.ViewModel.ParamDataConfig
{
    /// <summary>
    /// 参数备份视图逻辑层
    /// </summary>
    public class BackUpViewModel : BaseViewModel
    {
    }
}
