namespace Servo.BaseTool.Enum
{
    /// <summary>
    /// Access levels, lowest first; a level includes every level below it.
    /// </summary>
    public enum AuthorityType
    {
        Guest = 0,
        Normal,
        Param,
        Gantry,
        Manufacture,
        Developer,
        SuperUser,
        Top,
    }
}
