/*
 * Value type bundling a speed, a time and an integer direction, all set together by its
 * constructor.
 */
namespace MotorSelection.Definition.Class;

internal struct TimeDirection
{
    public double Speed;
    public double Time;
    public int Direction;

    public TimeDirection(double speed, double time, int direction)
    {
        Speed = speed;
        Time = time;
        Direction = direction;
    }
}
