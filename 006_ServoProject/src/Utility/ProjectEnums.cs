namespace Servo.Project.Utility;

public class ProjectEnums
{
}
