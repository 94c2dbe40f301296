namespace Servo.BaseTool
{
    /// <summary>
    /// Travel limits of the tuning run shared by the tuning pages: PP forward, PN reverse, and
    /// whether the user set them by hand.
    /// </summary>
    public static class ScheduleConfigItems
    {
        public static long PP;
        public static long PN;
        public static bool IsManual;
    }
}
