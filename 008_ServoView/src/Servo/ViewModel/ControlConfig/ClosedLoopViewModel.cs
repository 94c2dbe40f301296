namespace Servo.ViewModel.ControlConfig
{
    /// <summary>
    /// 闭环总览: the parameters of the position, speed and current loops together.
    /// </summary>
    public class ClosedLoopViewModel : LoopViewModel
    {
        protected override List<string> Addresses => ["P1-02", "P1-10", "P1-11", "P1-31", "P1-00", "P1-01", "P1-03", "P1-12"];
    }
}
