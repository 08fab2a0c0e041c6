// Stand-in for the hidden-string decoder: it decodes nothing and holds no plain text. It returns
// the number it was given, as text.
internal static class _fbb120bf87b8d4d4c808acb0885a10034
{
    public static string _7309730194e3048419d2b31a1f2052378(int id)
    {
        return id.ToString();
    }
}
