/*
 * Outcome of a PIN or PUK check. Unknown is 0, and the others take implicit values 1 to 5.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPIPINPUKAuthenticationResult : int
    {
        Unknown = 0,
        AuthenticatedOK,
        PINNotValid,
        PUKNotValid,
        PINDisabled,
        PUKDisabled
    }
}
