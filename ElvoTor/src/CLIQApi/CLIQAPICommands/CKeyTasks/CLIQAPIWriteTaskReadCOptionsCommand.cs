/*
 * Builds and sends a key task that asks a cylinder to report its C options. Send calls
 * BuildCommand, which refills the inherited data buffer from the properties and wraps it, together
 * with the session key, in a CLIQAPIQueryCommand. Send then logs the command, sends it and logs
 * the reply.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Enums;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskReadCOptionsCommand : CLIQAPICommand
    {
        public CLIQAPIWriteTaskReadCOptionsCommand(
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
        /// BuildCommand reads the properties only when Send runs, so a setter change after
        /// construction affects the next send. The reply is logged before ThrowException is called
        /// on its result, so a failing reply still reaches the log.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            var command = BuildCommand(pdPort);

            LogManager.LogCommand(nameof(CLIQAPIWriteTaskReadCOptionsCommand), false);
            LogManager.LogCommand(command.ToString());
            var response = command.Send();
            LogManager.LogCommand(response.ToString());
            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort port)
        {
            ClearData();
            // The short-to-ushort cast keeps the same bits, so a task mark of -1 is sent as
            // 0xFFFF.
            AddWordToData((ushort)TaskMark);
            AddByteToData((byte)CLIQAPIFuncCodeRemote.CKEY_TASK);
            AddByteToData((byte)CylinderFCode);
            // Casting the int to ushort keeps only its low 16 bits, so a group of 70000 is sent as
            // 4464.
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            AddByteToData((byte)CLIQAPIFuncCodeLocal.CKEY_TASK_READ_C_OPTIONS);
            return new CLIQAPIQueryCommand(port, (byte)CLIQAPIQuerisFuncCode.CMD_QUERY_CKRF_WRADIO, CommandData, SessionKey);
        }
    }
}
