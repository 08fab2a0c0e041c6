/*
 * Whether a system key can be used for authentication, and why not. OK is 0, so the default value
 * equals OK.
 */
namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// CLIQAPISystemKeyCandidateForAuthenticationResult
    /// </summary>
    public enum CLIQAPISystemKeyCandidateForAuthenticationResult : int
    {
        OK = 0,
        No = 1,
        BadAACode = 2,
        BadFCode = 3,
        MKSNotFoundInDatabase = 4,
        SystemKeyNotFoundInDatabase = 5,
        SystemKeyInactiveOrDeleted = 6
    }
}
