using Servo.BaseTool.Enum;

namespace Servo.BaseTool.Extended
{
    public static class AuthorityTypeExtensions
    {
        /// <summary>
        /// True when the level reaches the given one (levels include the ones below them).
        /// </summary>
        public static bool Contains(this AuthorityType level, AuthorityType type)
        {
            return level >= type;
        }

        /// <summary>
        /// True when the level may see a parameter of this AdminType (0 = everyone).
        /// </summary>
        public static bool Contains(this AuthorityType level, int adminType)
        {
            return (int)level >= adminType;
        }
    }
}
