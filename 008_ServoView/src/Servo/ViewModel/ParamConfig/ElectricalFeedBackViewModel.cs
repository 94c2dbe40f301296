namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 电机反馈视图逻辑层
    /// </summary>
    public class ElectricalFeedBackViewModel : BaseViewModel
    {
    }
}
