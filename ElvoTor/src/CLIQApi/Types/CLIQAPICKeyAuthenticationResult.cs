/*
 * Outcome of CKey authentication. Members after None take implicit values (Error=1 through
 * Canceled=14), so inserting a member renumbers every later one.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPICKeyAuthenticationResult : int
    {
        None = 0,
        Error,
        Authenticated,
        InvalidPIN,
        PINBlocked,
        InvalidPUK,
        PUKDisabled,
        AACodeNotValid,
        FCodeNotValid,
        CKeyNotInserted,
        LocalPDNotConnected,
        SystemNotFound,
        CKeyNotFound,
        CKeyDisabled,
        Canceled
    }
}
