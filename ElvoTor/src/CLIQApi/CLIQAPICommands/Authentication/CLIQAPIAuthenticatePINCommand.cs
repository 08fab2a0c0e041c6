/*
 * Authenticates a PIN against the device behind a CLIQAPIPDPort. BuildCommand resets the inherited
 * payload, writes the PIN characters one byte each, and wraps them with command byte '`' and
 * SessionKeyA2 in a CLIQAPIQueryCommand. Send logs the query, sends it, logs the response and maps
 * the ACK to a CLIQAPIPINPUKAuthenticationResult. A wrong or disabled PIN comes back as a result
 * value, while any other non-success ACK is passed to the response's ThrowException.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;

using ElvoTor.CLIQApi.CLIQAPICommands.Base;


namespace ElvoTor.CLIQApi.CLIQAPICommands.Authentication
{
    public class CLIQAPIAuthenticatePINCommand : CLIQAPICommand
    {
        #region Private properties

        private ProtectedString mPIN;
        private ProtectedBytes mSessionKeyA2;

        #endregion

        #region Public properties

        public ProtectedString PIN
        {
            get { return mPIN; }
            set { mPIN = value; }
        }

        public ProtectedBytes SessionKeyA2
        {
            get { return mSessionKeyA2; }
            set { mSessionKeyA2 = value; }
        }

        #endregion

        #region Constructors

        public CLIQAPIAuthenticatePINCommand(ProtectedString pin, ProtectedBytes sessionKeyA2)
        {
            PIN = pin;
            SessionKeyA2 = sessionKeyA2;
        }


        #endregion

        #region Public methods

        public CLIQAPIPINPUKAuthenticationResult Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Authenticating PIN", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            // Executed is tested before the switch, so the switch only sorts the non-success ACKs.
            if (response.ACK == CLIQAPIResponseACK.Executed) return CLIQAPIPINPUKAuthenticationResult.AuthenticatedOK;
            switch (response.ACK)
            {
                case CLIQAPIResponseACK.AuthenticationFailed:
                    return CLIQAPIPINPUKAuthenticationResult.PINNotValid;
                case CLIQAPIResponseACK.PINDisabled:
                    return CLIQAPIPINPUKAuthenticationResult.PINDisabled;
                default:
                    // Any other ACK goes to ThrowException; if that call returns without throwing,
                    // control falls through and Unknown is returned.
                    response.Result.ThrowException();
                    break;
            }
            return CLIQAPIPINPUKAuthenticationResult.Unknown;
        }
        #endregion


        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The PIN is written with no length prefix or terminator, one byte per character, so
            // the payload length equals the PIN length, e.g. "1234" gives four bytes.
            AddStringToData(PIN.GetData()); //PIN
            return new CLIQAPIQueryCommand(pdPort, (byte)'`', CommandData, SessionKeyA2);
        }
        #endregion
    }
}
