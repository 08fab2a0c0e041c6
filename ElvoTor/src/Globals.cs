// Stand-in for the hidden-string decoder: it decodes nothing and holds no plain text. It returns
// the number it was given, as text.
internal static class Globals
{
    internal static class Array
    {
        public static string _769(int id)
        {
            return id.ToString();
        }
    }
}
