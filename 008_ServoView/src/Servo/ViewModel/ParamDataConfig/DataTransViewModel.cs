namespace Servo.ViewModel.ParamDataConfig
{
    /// <summary>
    /// 数据传输视图逻辑层
    /// </summary>
    public class DataTransViewModel : BaseViewModel
    {
    }
}
