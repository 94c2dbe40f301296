namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 比较输出视图逻辑层
    /// </summary>
    public class CompareOutViewModel : BaseViewModel
    {
    }
}
