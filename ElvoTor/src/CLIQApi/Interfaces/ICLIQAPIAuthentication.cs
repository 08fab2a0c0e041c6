/*
 * Declares C-key authentication with a PIN or PUK, optionally with a KSWID as protected bytes, and
 * indirect authentication that takes only the port.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    public interface ICLIQAPIAuthentication
    {
         CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK);

        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK, ProtectedBytes kswid);

        CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort);
    }
}
