/*
 * Sends a fixed query that clears the whole list, carrying no caller data besides the session key.
 * Send logs the request and response through LogManager and throws when the response result is a
 * failure.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Accesses
{
    public class CLIQAPIDeleteFullLOALCommand : CLIQAPICommand
    {
        public CLIQAPIDeleteFullLOALCommand(ProtectedBytes sessionKeyA3)
        {
            SessionKey = sessionKeyA3;
        }

        public ProtectedBytes SessionKey { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            LogManager.LogCommand(StringResources.CliqAPIRequestLoALCommand, false);
            LogManager.LogCommand(cliqAPIQueryCommand.ToString());
            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());

            cliqAPIResponse.Result.ThrowException();
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            // The payload is always two zero words, so every instance sends identical data apart
            // from the session key.
            AddWordToData(0);
            AddWordToData(0);

            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b01010011, CommandData, SessionKey);
        }
    }
}
