/*
 * Authentication status: 0 means not authenticated and is the default; Authenticated is 4.
 */
namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// CLIQAPIAuthenticationStatus
    /// </summary>
    public enum CLIQAPIAuthenticationStatus : int
    {
        NotAuthenticated = 0,
        Authenticated = 4
    }
}
