namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 驱动器信息视图逻辑层
    /// </summary>
    public class DriveInfoViewModel : BaseViewModel
    {
    }
}
