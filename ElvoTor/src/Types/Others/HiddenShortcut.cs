/*
 * Hidden shortcut kinds; None is 0, the default.
 */
namespace ElvoTor.Types.Others
{
    public enum HiddenShortcut
    {
        None = 0,
        DBConnectionSettings = 1,
        Support = 2
    }
}
