/*
 * Sets a new PIN by sending command 'b' with the PIN characters as the payload, one byte each. A
 * failed result is raised through ThrowException, and no response data is read. The one-argument
 * constructor leaves SessionKeyA2 null, so the query is then built with a null key, as the delete
 * and task-mark commands do.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;

using ElvoTor.CLIQApi.CLIQAPICommands.Base;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeys
{
    public class CLIQAPISetPINCommand : CLIQAPICommand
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
        public CLIQAPISetPINCommand(ProtectedString pin)
        {
            PIN = pin; 
        }

        public CLIQAPISetPINCommand(ProtectedString pin, ProtectedBytes sessionKeyA2)
        {
            PIN = pin;
            SessionKeyA2 = sessionKeyA2;
        }


        #endregion

        #region Public methods

        public void Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Setting PIN", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            response.Result.ThrowException();
            
        }
        #endregion


        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // Same encoding as in the authenticate PIN command: there is no length prefix, so a
            // four-character PIN gives a four-byte payload, and a character above 255 makes
            // Convert.ToByte throw.
            AddStringToData(PIN.GetData()); //PIN
            return new CLIQAPIQueryCommand(pdPort, (byte)'b', CommandData, SessionKeyA2);
        }
        #endregion
    }
}
