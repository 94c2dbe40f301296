namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 齿槽转矩补偿视图逻辑层
    /// </summary>
    public class CoggingTorqueCompViewModel : BaseViewModel
    {
    }
}
