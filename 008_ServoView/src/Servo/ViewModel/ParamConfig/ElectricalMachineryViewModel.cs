namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 电机设置视图逻辑层
    /// </summary>
    public class ElectricalMachineryViewModel : BaseViewModel
    {
    }
}
