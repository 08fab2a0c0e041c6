/*
 * Sends command 'E' with a payload of one zero word and a null session key. A failed result is
 * raised as an exception, and nothing is read back from the response.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;

using ElvoTor.CLIQApi.CLIQAPICommands.Base;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIDeleteLOTCommand : CLIQAPICommand
    {
        #region Private properties

        private ProtectedBytes mSessionKey;

        #endregion

        #region Public properties

        public ProtectedBytes SessionKey
        {
            get { return mSessionKey; }
            set { mSessionKey = value; }
        }

        #endregion

        #region Constructors
        public CLIQAPIDeleteLOTCommand(ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey; 
        }


        #endregion

        #region Public methods

        public void Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Deleting Logged Off Task for Cylinder", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            // Send returns normally only if ThrowException does not throw for the response result.
            response.Result.ThrowException();
            
        }
        #endregion


        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // Written as a word with value 0, so the payload is exactly two zero bytes.
            AddWordToData(0); // G-KEY ID
            return new CLIQAPIQueryCommand(pdPort, (byte)'E', CommandData, null);
        }
        #endregion
    }
}
