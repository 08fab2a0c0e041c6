/*
 * Builds and sends a key task that asks a cylinder for its list sizes. BuildCommand writes the
 * task mark, the remote task code, the cylinder FCode, the group, the UID and the local list-sizes
 * code into the inherited buffer. It then wraps that buffer with the session key in a query
 * command, which Send logs, sends and checks.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Enums;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;


namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks 
{ 
    public class CLIQAPIWriteTaskReadCylinderListSizesCommand : CLIQAPICommand
    {
        public CLIQAPIWriteTaskReadCylinderListSizesCommand(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup,
            int cylinderUID,
            short taskMark,

            ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            TaskMark = taskMark;
        }

        /// <summary>
        /// This key goes to CLIQAPIQueryCommand along with the payload, and nothing else uses it
        /// here.
        /// </summary>
        public ProtectedBytes SessionKey { get; set; }
        public CLIQAPIFCode CylinderFCode { get; set; }
        public int CylinderGroup { get; set; }
        public int CylinderUID { get; set; }
        public short TaskMark { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            var command = BuildCommand(pdPort);

            LogManager.LogCommand(nameof(CLIQAPIWriteTaskReadCylinderListSizesCommand), false);
            LogManager.LogCommand(command.ToString());
            var response = command.Send();
            LogManager.LogCommand(response.ToString());
            // The result check comes after the reply is logged, so a failed reply is recorded
            // before ThrowException acts on it.
            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort port)
        {
            ClearData();
            AddWordToData((ushort)TaskMark);
            AddByteToData((byte)CLIQAPIFuncCodeRemote.CKEY_TASK);
            // The enum is cast to byte, so only its low eight bits are written.
            AddByteToData((byte)CylinderFCode);
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            AddByteToData((byte)CLIQAPIFuncCodeLocal.CKEY_TASK_READ_CYLINDER_LIST_SIZES);
            return new CLIQAPIQueryCommand(port, (byte)CLIQAPIQuerisFuncCode.CMD_QUERY_CKRF_WRADIO, CommandData, SessionKey);
        }
    }
}
