/*
 * Ways to log in: by CKey, user or support.
 */
namespace ElvoTor.Types.Login
{
    public enum LoginMode
    {
        None = 0,
        CKey = 1,
        User = 2,
        Support = 3
    }
}
