/*
 * Outcome of a login check. Modes 2 to 4 are LoginMode 1 to 3 plus one, for example UserMode 3
 * matches User 2.
 */
namespace ElvoTor.Types.Login
{
    public enum LoginModeResult
    {
        None = 0,
        NotValid = 1,
        CKeyMode = 2,
        UserMode = 3,
        SupportMode = 4
    }
}
