/*
 * Builds the "add cylinder to LOAL" request for a PD secured session as bytes for the key port.
 * The constructor stores the session time, command index, KProgSession, Group, UID and SID, and
 * GetBytes rebuilds the payload from those properties on each call. The payload is the session
 * header (CLIQ date word, CLIQ time word, seconds byte, command index word), then Group, UID and
 * the raw SID bytes. The payload and KProgSession are passed to a CLIQAPIQueryCommand, whose bytes
 * are returned.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions
{
    public class CLIQAPIRemotePDAddCylToLOALCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDAddCylToLOALCommand(DateTime securedSessionTime, int securedSessionCommandIndex,
            ProtectedBytes kProgSession, int group, int uid, ProtectedBytes sid)
        {
            SecuredSessionTime = securedSessionTime;
            KProgSession = kProgSession;
            SecuredSessionCommandIndex = securedSessionCommandIndex;
            Group = group;
            UID = uid;
            SID = sid;
        }

        #region Properties

        public DateTime SecuredSessionTime { get; set; }
        public ProtectedBytes KProgSession { get; set; }
        public int SecuredSessionCommandIndex { get; set; }
        public int Group { get; set; }
        public int UID { get; set; }
        public ProtectedBytes SID { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// CreateCLIQAPICommand starts with ClearData, so calling this twice gives the same bytes
        /// instead of a doubled payload, and property changes made after construction are used.
        /// </summary>
        public byte[] GetBytes()
        {
            CLIQAPIQueryCommand cmd = CreateCLIQAPICommand(CLIQAPIPDPort.Key);
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("GetBytes() called. Command: " + cmd.ToString());
            LogManager.LogCommand("Add cylinder to LOAL", false);
            LogManager.LogCommand(cmd.ToString(), true);
            return cmd.GetBytes();
        }

        private CLIQAPIQueryCommand CreateCLIQAPICommand(CLIQAPIPDPort destinationPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ClearData();
            // The local ushort SecuredSessionTime hides the DateTime property of the same name, so
            // this. is needed to read the property in these three lines.
            ushort SecuredSessionDate = cliqDateTime.GetCLIQDate(this.SecuredSessionTime);
            ushort SecuredSessionTime = cliqDateTime.GetCLIQTime(this.SecuredSessionTime);
            byte SecuredSessionTimeSec = (byte)(this.SecuredSessionTime.Second);
            AddWordToData(SecuredSessionDate);
            AddWordToData(SecuredSessionTime);
            AddByteToData(SecuredSessionTimeSec);
            // Index, Group and UID are narrowed from int to ushort with no range check, so only
            // the low 16 bits are sent; for example, 70000 goes out as 4464.
            AddWordToData((ushort)SecuredSessionCommandIndex);
            AddWordToData((ushort)Group);
            AddWordToData((ushort)UID);
            // SID is appended last and its length is not written, so the payload ends with however
            // many bytes SID.GetData returns.
            AddBytesToData(SID.GetData());
            return new CLIQAPIQueryCommand(destinationPort, (byte)CLIQAPICommandType.CLIQAPI_PD_COMMAND_ADD_CYLINDER_TO_LOAL, CommandData, KProgSession);
        }
        #endregion
    }
}
