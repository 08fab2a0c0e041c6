/*
 * Authenticates a PUK the same way the PIN command authenticates a PIN, differing only in the
 * command byte 'a' and in the result values it maps to. BuildCommand fills the inherited payload
 * with the PUK characters. Send exchanges the query over the port, logs both directions and turns
 * the ACK into a CLIQAPIPINPUKAuthenticationResult, leaving other ACKs to the response's
 * ThrowException.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Authentication
{
    public class CLIQAPIAuthenticatePUKCommand : CLIQAPICommand
    {
        #region Private properties

        private ProtectedString mPUK;
        private ProtectedBytes mSessionKeyA2;

        #endregion

        #region Public properties

        public ProtectedString PUK
        {
            get { return mPUK; }
            set { mPUK = value; }
        }

        public ProtectedBytes SessionKeyA2
        {
            get { return mSessionKeyA2; }
            set { mSessionKeyA2 = value; }
        }

        #endregion

        #region Constructors

        public CLIQAPIAuthenticatePUKCommand(ProtectedString puk, ProtectedBytes sessionKeyA2)
        {
            PUK = puk;
            SessionKeyA2 = sessionKeyA2;
        }


        #endregion

        #region Public methods

        public CLIQAPIPINPUKAuthenticationResult Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Authenticating PUK", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            if (response.ACK == CLIQAPIResponseACK.Executed) return CLIQAPIPINPUKAuthenticationResult.AuthenticatedOK;
            switch (response.ACK)
            {
                case CLIQAPIResponseACK.AuthenticationFailed:
                    return CLIQAPIPINPUKAuthenticationResult.PUKNotValid;
                // The device answers with the same PINDisabled ACK here, and it is reported to
                // callers as PUKDisabled.
                case CLIQAPIResponseACK.PINDisabled:
                    return CLIQAPIPINPUKAuthenticationResult.PUKDisabled;
                default:
                    // If ThrowException returns without throwing for this ACK, the method ends by
                    // returning Unknown.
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

            // Each character becomes one byte through Convert.ToByte, so a character above 255
            // throws OverflowException while the payload is built.
            AddStringToData(PUK.GetData()); //PUK
            return new CLIQAPIQueryCommand(pdPort, (byte)'a', CommandData, SessionKeyA2);

        }
        #endregion
    }
}
