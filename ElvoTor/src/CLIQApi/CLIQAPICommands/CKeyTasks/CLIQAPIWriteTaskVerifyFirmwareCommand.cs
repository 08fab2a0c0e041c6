/*
 * Builds and sends a key task that asks a cylinder to verify its firmware. BuildCommand clears the
 * inherited buffer and appends the shared key-task header, then ends with the local
 * verify-firmware code. Send wraps the payload with the session key in a query command, logs the
 * command and the reply, and calls ThrowException on the reply's result.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Enums;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskVerifyFirmwareCommand : CLIQAPICommand
    {
        public CLIQAPIWriteTaskVerifyFirmwareCommand(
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
        /// The class name is logged first, then the command, then the response, so the log shows
        /// them in send order.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            var command = BuildCommand(pdPort);

            LogManager.LogCommand(nameof(CLIQAPIWriteTaskVerifyFirmwareCommand), false);
            LogManager.LogCommand(command.ToString());
            var response = command.Send();
            LogManager.LogCommand(response.ToString());
            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort port)
        {
            ClearData();
            AddWordToData((ushort)TaskMark);
            AddByteToData((byte)CLIQAPIFuncCodeRemote.CKEY_TASK);
            AddByteToData((byte)CylinderFCode);
            AddWordToData((ushort)CylinderGroup);
            // The UID is truncated to 16 bits by the cast, the same as the group.
            AddWordToData((ushort)CylinderUID);
            AddByteToData((byte)CLIQAPIFuncCodeLocal.CKEY_TASK_VERIFY_FIRMWARE);
            return new CLIQAPIQueryCommand(port, (byte)CLIQAPIQuerisFuncCode.CMD_QUERY_CKRF_WRADIO, CommandData, SessionKey);
        }
    }
}
