/*
 * Outcomes of a user login attempt. None, value 0, stands before any result.
 */
namespace ElvoTor.Types.Authentication
{
    public enum UserAuthenticationResult
    {
        None,

        UsernameOrPasswordNotValid,
        Authenticated,
        Canceled,
        Support
    }
}
