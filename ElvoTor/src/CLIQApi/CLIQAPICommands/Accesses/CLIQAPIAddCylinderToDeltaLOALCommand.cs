/*
 * Builds and sends one query that adds a cylinder entry with several UIDs at a numbered delta list
 * position, using the A3 session key passed in. Send calls PrepareCommand, which refills the
 * inherited CommandData buffer. It then sends the query and turns a failed response result into an
 * exception.
 */
using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Accesses
{
    public class CLIQAPIAddCylinderToDeltaLOALCommand : CLIQAPICommand
    {
        public CLIQAPIAddCylinderToDeltaLOALCommand(int index, int cylinderGroup, List<int> cylinderUIDs, ProtectedBytes cylinderSID, ProtectedBytes sessionKeyA3)
        {
            Index = index;
            CylinderGroup = cylinderGroup;
            CylinderUIDs = cylinderUIDs;
            CylinderSID = cylinderSID;
            SessionKey = sessionKeyA3;
            LOALExtensions = 0;
        }

        public int Index { get; set; }

        public int CylinderGroup { get; set; }

        public List<int> CylinderUIDs { get; set; }

        public ProtectedBytes CylinderSID { get; set; }

        public ProtectedBytes SessionKey { get; set; }

        public int LOALExtensions { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();

            cliqAPIResponse.Result.ThrowException();
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            AddWordToData((ushort)Index);
            AddWordToData((ushort)CylinderGroup);
            // Each UID becomes one ushort word after the index and group words, so three UIDs add
            // three words before the SID bytes. Values above 65535 wrap under the ushort cast, so
            // 70000 is sent as 4464.
            foreach (int cUID in CylinderUIDs)
            {
                AddWordToData((ushort)cUID);
            }

            AddBytesToData(CylinderSID.GetData());
            byte[] data = new byte[] { 0, 0, 0, 0b1000_0000 };

            AddBytesToData(data);
            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b01010101, CommandData, SessionKey);
        }
    }
}
