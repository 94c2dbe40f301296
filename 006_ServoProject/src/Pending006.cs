// PENDING006: temporary, until Servo.BaseTool has WordsHelper.IsValidHexString(this string) (see /work/notes/basetool-requests.md).
namespace Servo.Project.Utility;

internal static class Pending006
{
    internal static bool IsValidHexString(this string value) => Servo.BaseTool.Tools.WordsHelper.IsValidHexString(value);
}
