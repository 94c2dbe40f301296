namespace Servo.ViewModel.ParamDataConfig
{
    /// <summary>
    /// 恢复出厂设置视图逻辑层
    /// </summary>
    public class RecoveryViewModel : BaseViewModel
    {
    }
}
