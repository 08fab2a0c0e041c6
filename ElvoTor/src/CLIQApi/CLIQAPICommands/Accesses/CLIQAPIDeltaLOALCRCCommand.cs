/*
 * Sends a 16-bit CRC value for the delta list under the session key and returns a value read from
 * the response. Send logs the exchange to both the technical log and LogManager, throws on a
 * failed result, and only then reads the response data.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Accesses
{
    public class CLIQAPIDeltaLOALCRCCommand : CLIQAPICommand
    {
        public CLIQAPIDeltaLOALCRCCommand(ushort crc, ProtectedBytes sessionKeyA3)
        {
            CRC = crc;
            SessionKey = sessionKeyA3;
        }

        public ProtectedBytes SessionKey { get; set; }

        public ushort CRC { get; set; }

        public int Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical(StringResources.CliqApiPostCommand + cliqAPIQueryCommand.ToString());
            LogManager.LogCommand(StringResources.CliqAPIRequestLoALCommand, false);
            LogManager.LogCommand(cliqAPIQueryCommand.ToString());
            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());
            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical(StringResources.CliqApiPostCommand + cliqAPIResponse.ToString());

            // Throwing here keeps a failed response from being read as a value below.
            cliqAPIResponse.Result.ThrowException();

            ushort wordFromData = GetWordFromData(cliqAPIResponse.DTA, 0);
            // The returned int is the single byte at DTA offset 2, so it ranges from 0 to 255. DTA
            // must hold at least three bytes for this read.
            return cliqAPIResponse.DTA[2];
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            AddWordToData(CRC);

            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b01011000, CommandData, SessionKey);
        }
    }
}
