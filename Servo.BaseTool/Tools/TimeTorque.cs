namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// One motion segment: its duration (s) and the motor torque during it (N·m).
    /// </summary>
    public class TimeTorque
    {
        public double Time;

        public double Torque;
    }
}
