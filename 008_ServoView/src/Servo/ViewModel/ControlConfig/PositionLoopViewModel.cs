namespace Servo.ViewModel.ControlConfig
{
    /// <summary>
    /// 位置环: position gain, speed feed-forward and its filter, model tracking gain.
    /// </summary>
    public class PositionLoopViewModel : LoopViewModel
    {
        public static PositionLoopViewModel Instance { get; } = new PositionLoopViewModel();

        protected override List<string> Addresses => ["P1-02", "P1-07", "P1-10", "P1-11", "P1-31"];
    }
}
