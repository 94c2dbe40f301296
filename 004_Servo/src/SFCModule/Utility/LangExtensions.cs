/*
 * Lets any string be translated as text.Tr(), forwarding to Lang.Tr.
 */
namespace SFCModule.Utility
{
    public static class LangExtensions
    {
        public static string Tr(this string zh)
        {
            return Lang.Tr(zh);
        }
    }
}
