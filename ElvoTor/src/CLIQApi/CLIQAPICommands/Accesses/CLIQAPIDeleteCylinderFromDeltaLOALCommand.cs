/*
 * Removes several group/UID pairs from the delta list at a given index with one query under the
 * session key. PrepareCommand writes the index word followed by the pairs interleaved. Send logs
 * the request and response both to the technical log obtained through ServiceLocator and to
 * LogManager, then throws on a failed result.
 */
using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Accesses
{
    public class CLIQAPIDeleteCylinderFromDeltaLOALCommand : CLIQAPICommand
    {
        public CLIQAPIDeleteCylinderFromDeltaLOALCommand(int index, List<int> cylinderGroups, List<int> cylinderUIDs, ProtectedBytes sessionKeyA3)
        {
            Index = index;
            CylinderGroups = cylinderGroups;
            CylinderUIDs = cylinderUIDs;
            SessionKey = sessionKeyA3;
        }

        public int Index { get; set; }

        public List<int> CylinderGroups { get; set; }

        public List<int> CylinderUIDs { get; set; }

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

            cliqAPIResponse.Result.ThrowException();
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            AddWordToData((ushort)Index);
            // The loop count comes from CylinderUIDs, so CylinderGroups must hold at least as many
            // entries or its indexer throws ArgumentOutOfRangeException. With groups [1,2] and
            // UIDs [10,20] the words are index,1,10,2,20. An empty UID list sends only the index
            // word.
            for (int i = 0; i < CylinderUIDs.Count; i++)
            {
                AddWordToData((ushort)CylinderGroups[i]);
                AddWordToData((ushort)CylinderUIDs[i]);
            }

            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b01010110, CommandData, SessionKey);
        }
    }
}
