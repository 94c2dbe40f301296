namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 通讯参数视图逻辑层
    /// </summary>
    public class CommViewModel : BaseViewModel
    {
    }
}
