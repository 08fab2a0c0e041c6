/*
 * Builds and sends a key task that writes C options to a cylinder. The payload is the shared
 * key-task header, then the local write-C-options code, then the COptions bytes appended
 * unchanged. Send builds that payload from the current properties, wraps it with the session key
 * in a query command, logs it, sends it and logs the reply before checking the result.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Enums;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskWriteCOptionsCommand : CLIQAPICommand
    {
        public CLIQAPIWriteTaskWriteCOptionsCommand(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup,
            int cylinderUID,
            byte[] cOptions,
            short taskMark,
            ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            COptions = cOptions;
            TaskMark = taskMark;
        }

        public ProtectedBytes SessionKey { get; set; }
        public CLIQAPIFCode CylinderFCode { get; set; }
        public int CylinderGroup { get; set; }
        public int CylinderUID { get; set; }
        /// <summary>
        /// These bytes are appended as they are, with no length field before them, so the payload
        /// length depends on this array.
        /// </summary>
        public byte[] COptions {  get; set; }
        public short TaskMark { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            var command = BuildCommand(pdPort);

            LogManager.LogCommand(nameof(CLIQAPIWriteTaskWriteCOptionsCommand), false);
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
            AddWordToData((ushort)CylinderUID);
            AddByteToData((byte)CLIQAPIFuncCodeLocal.CKEY_TASK_WRITE_C_OPTIONS);
            // COptions goes last, after the fixed header and the local code, so the header layout
            // stays the same for any option length.
            AddBytesToData(COptions);
            return new CLIQAPIQueryCommand(port, (byte)CLIQAPIQuerisFuncCode.CMD_QUERY_CKRF_WRADIO, CommandData, SessionKey);
        }
    }
}
