namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 使能输入设置视图逻辑层
    /// </summary>
    public class EnableViewModel : BaseViewModel
    {
    }
}
