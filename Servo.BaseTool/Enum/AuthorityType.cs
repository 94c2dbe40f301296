namespace Servo.BaseTool.Enum
{
    /// <summary>
    /// Access levels, lowest first; a level includes every level below it. LeftMenu compares them
    /// with its menu levels 2, 4 and 8 (gantry page, curve analysis, script page), so the
    /// developer level starts at 8.
    /// </summary>
    public enum AuthorityType
    {
        Guest = 0,
        Normal,
        Param,
        Gantry,
        Manufacture,
        Developer = 8,
        SuperUser,
        Top,
    }
}
