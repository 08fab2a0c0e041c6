// Stand-in for the hidden-string decoder: it decodes nothing and holds no plain text. It returns
// the number it was given, as text.
namespace I18N.Forms
{
    internal static class I18NLoader
    {
        internal static class Strings
        {
            public static string c45007e800a0fd57640906eef20e5f5c3(int id)
            {
                return id.ToString();
            }
        }
    }
}
