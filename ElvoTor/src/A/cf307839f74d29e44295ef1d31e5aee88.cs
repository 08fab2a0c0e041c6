// Stand-in for the hidden-string decoder: it decodes nothing and holds no plain text. It returns
// the number it was given, as text.
namespace A
{
    internal static class cf307839f74d29e44295ef1d31e5aee88
    {
        public static string c45007e800a0fd57640906eef20e5f5c3(int id)
        {
            return id.ToString();
        }
    }
}
