/*
 * Builds and sends a key task that asks a cylinder for a number of its audit trail entries. The
 * payload has the same header as the other key-task commands. After the local audit code it
 * carries the audit count and a fixed zero word. Send builds the payload, logs it, sends it and
 * logs the reply before checking the result.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Enums;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskReadCylinderAuditTrailCommand : CLIQAPICommand
    {
        public CLIQAPIWriteTaskReadCylinderAuditTrailCommand(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup,
            int cylinderUID,
            int numberAudits,
            short taskMark,
            ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            NumberAudits = numberAudits;
            TaskMark = taskMark;
        }

        public ProtectedBytes SessionKey { get; set; }
        public CLIQAPIFCode CylinderFCode { get; set; }
        public int CylinderGroup { get; set; }
        public int CylinderUID { get; set; }
        /// <summary>
        /// Only the low 16 bits reach the payload, so values above 65535 wrap around, for example
        /// 65537 becomes 1.
        /// </summary>
        public int NumberAudits { get; set; }
        public short TaskMark { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            var command = BuildCommand(pdPort);

            LogManager.LogCommand(nameof(CLIQAPIWriteTaskReadCylinderAuditTrailCommand), false);
            LogManager.LogCommand(command.ToString());
            var response = command.Send();
            LogManager.LogCommand(response.ToString());
            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort port)
        {
            // ClearData comes first so that the appends that follow build the payload from an
            // empty buffer each time Send runs.
            ClearData();
            AddWordToData((ushort)TaskMark);
            AddByteToData((byte)CLIQAPIFuncCodeRemote.CKEY_TASK);
            AddByteToData((byte)CylinderFCode);
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            AddByteToData((byte)CLIQAPIFuncCodeLocal.CKEY_TASK_READ_CYLINDER_AUDITS);
            AddWordToData((ushort)NumberAudits);
            // A constant zero word follows the audit count and ends the payload.
            AddWordToData(0);
            return new CLIQAPIQueryCommand(port, (byte)CLIQAPIQuerisFuncCode.CMD_QUERY_CKRF_WRADIO, CommandData, SessionKey);
        }
    }
}
