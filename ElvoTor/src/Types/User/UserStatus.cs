/*
 * Whether a user is active or inactive; None is 0.
 */
namespace ElvoTor.Types.User
{
    public enum UserStatus
    {
        None        = 0,
        Active      = 1,
        Inactive    = 2
    }
}
