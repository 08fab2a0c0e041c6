/*
 * Sends the added and deleted element counts for the delta list in one query under the session
 * key. PrepareCommand writes the two counts as ushort words. Send logs the request and response to
 * the technical log and LogManager, then throws if the result is a failure.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Accesses
{
    public class CLIQAPIFlushDeltaLOALCommand : CLIQAPICommand
    {
        public CLIQAPIFlushDeltaLOALCommand(int addedelementsCount, int deletedElementsCount, ProtectedBytes sessionKeyA3)
        {
            AddedelementsCount = addedelementsCount;
            DeletedElementsCount = deletedElementsCount;
            SessionKey = sessionKeyA3;
        }

        public int AddedelementsCount { get; set; }

        public int DeletedElementsCount { get; set; }

        public ProtectedBytes SessionKey { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical(StringResources.CliqApiPostCommand + cliqAPIQueryCommand.ToString());
            LogManager.LogCommand(StringResources.CliqAPIRequestLoALCommand, false);
            LogManager.LogCommand(cliqAPIQueryCommand.ToString());
            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());
            ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>().LogTechnical(StringResources.CliqApiPostCommand + cliqAPIResponse.ToString());

            // No data is read from the response, so success is signalled only by the absence of an
            // exception.
            cliqAPIResponse.Result.ThrowException();
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            // The added count goes first, then the deleted count. Each is cast to ushort, so -1 is
            // sent as 65535, and counts above 65535 lose their high bits.
            AddWordToData((ushort)AddedelementsCount);
            AddWordToData((ushort)DeletedElementsCount);

            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b01010111, CommandData, SessionKey);
        }
    }
}
