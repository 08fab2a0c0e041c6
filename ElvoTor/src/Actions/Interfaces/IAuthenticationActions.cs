/*
 * Declares the authentication contract: first and regular login, checks on which kind of C-Key is
 * in a port, C-Key and indirect authentication, and the stored start login mode. Every key-level
 * call takes the port as a CLIQAPIPDPort, so the caller chooses where the key is read.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Login;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Security;

namespace ElvoTor.Actions.Interfaces
{
    public interface IAuthenticationActions
    {
        MigrateImportRestoreResult HandleFirstLogin();
        LoginModeResult HandleLogin();
        /// <summary>
        /// silent defaults to false, so the quiet check must be asked for explicitly.
        /// </summary>
        bool IsCKeyInserted(CLIQAPIPDPort pdPort, bool silent = false);
        bool IsAuthenticatedCKeyInserted(CLIQAPIPDPort pdPort);
        bool IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort pdPort);
        bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort);
        CLIQAPICKeyAuthenticationResult AuthenticateCurrentCKey(CLIQAPIPDPort pdPort, bool forcePIN);
        /// <summary>
        /// Only this overload takes allowLostOrBroken. registerAuthentication defaults to false, so
        /// callers must opt in to it.
        /// </summary>
        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, bool allowLostOrBroken, bool registerAuthentication = false);
        /// <summary>
        /// This overload takes a kswid as ProtectedBytes in place of the lost-or-broken and
        /// register flags.
        /// </summary>
        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, bool forcePIN, ProtectedBytes kswid);
        CLIQAPICKeyAuthenticationResult AuthenticateApproverCKey(CLIQAPIPDPort pdPort);
        /// <summary>
        /// showMessage defaults to true.
        /// </summary>
        CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort, bool showMessage = true);
        void SetAuthenticationData(string systemNumber, CLIQAPIElementIdentity cKeyIdentity);
        LoginMode GetStartLoginMode();
        void SetStartLoginMode(LoginMode loginMode);
    }
}
