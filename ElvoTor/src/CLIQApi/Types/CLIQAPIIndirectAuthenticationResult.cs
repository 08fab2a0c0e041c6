/*
 * Outcome of indirect authentication. None is 0, and later members take implicit values from 1.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPIIndirectAuthenticationResult : int
    {
        None = 0,
        Error,
        Authenticated,
        CKeyNotIserted,
        LocalPDNotConnected,
        ElementNotInserted,
        CKeyNotAuthenticated
    }
}
