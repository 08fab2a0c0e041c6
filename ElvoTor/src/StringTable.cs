// Stand-in for the hidden-string table: it decodes nothing and holds no plain text. It returns the
// number it was given, as text.
internal static class StringTable
{
    public static string Get(int id)
    {
        return id.ToString();
    }
}
