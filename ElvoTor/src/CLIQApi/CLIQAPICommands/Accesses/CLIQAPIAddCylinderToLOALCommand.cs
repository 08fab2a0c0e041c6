/*
 * Sends a single query that adds one cylinder, identified by group, UID and SID, to the list,
 * using the session key given at construction. Send builds the payload through PrepareCommand,
 * sends it, logs the response text and throws if the response result reports failure.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Accesses
{
    public class CLIQAPIAddCylinderToLOALCommand : CLIQAPICommand
    {
        public CLIQAPIAddCylinderToLOALCommand(int cylinderGroup, int cylinderUID, ProtectedBytes cylinderSID, ProtectedBytes sessionKeyA3)
        {
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            CylinderSID = cylinderSID;
            SessionKey = sessionKeyA3;
        }

        public int CylinderGroup { get; set; }

        public int CylinderUID { get; set; }

        public ProtectedBytes CylinderSID { get; set; }

        public ProtectedBytes SessionKey { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIResponseCommand cliqAPIResponse = PrepareCommand(pdPort).Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());
            cliqAPIResponse.Result.ThrowException();
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            // The payload is the group word, the UID word, then the raw SID bytes. Clearing first
            // means a reused instance does not carry over an earlier payload.
            ClearData();
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            AddBytesToData(CylinderSID.GetData());

            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b01010010, CommandData, SessionKey);
        }
    }
}
