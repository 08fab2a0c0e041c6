/*
 * Builds and sends a key task that asks a cylinder for its firmware version. The property values
 * are serialized at send time into the shared data buffer in a fixed order: the task mark word,
 * two code bytes, the group and UID words, and the local firmware-version code. The buffer and the
 * session key then become a query command that is logged, sent and checked.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Enums;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks 
{ 
    public class CLIQAPIWriteTaskReadFirmwareVersionCommand : CLIQAPICommand
    {
        public CLIQAPIWriteTaskReadFirmwareVersionCommand(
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

        public ProtectedBytes SessionKey { get; set; }
        public CLIQAPIFCode CylinderFCode { get; set; }
        public int CylinderGroup { get; set; }
        public int CylinderUID { get; set; }
        public short TaskMark { get; set; }

        /// <summary>
        /// Send builds a new query command on every call, so repeated calls each resend the current
        /// property values.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            var command = BuildCommand(pdPort);

            LogManager.LogCommand(nameof(CLIQAPIWriteTaskReadFirmwareVersionCommand), false);
            LogManager.LogCommand(command.ToString());
            var response = command.Send();
            LogManager.LogCommand(response.ToString());
            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort port)
        {
            ClearData();
            // The task mark comes first in every key-task payload in this folder.
            AddWordToData((ushort)TaskMark);
            AddByteToData((byte)CLIQAPIFuncCodeRemote.CKEY_TASK);
            AddByteToData((byte)CylinderFCode);
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            AddByteToData((byte)CLIQAPIFuncCodeLocal.CKEY_TASK_READ_FIRMWARE_VERSION);
            // This command uses the same query function code as the other key-task commands. Only
            // the local code byte written just above differs.
            return new CLIQAPIQueryCommand(port, (byte)CLIQAPIQuerisFuncCode.CMD_QUERY_CKRF_WRADIO, CommandData, SessionKey);
        }
    }


}
