/*
 * Builds the "close session" request for a PD secured session as bytes for the key port. Its
 * payload is only the session header: the CLIQ date and time words for SecuredSessionTime, its
 * seconds as one byte, and the command index word. The payload and KProgSession are passed to a
 * CLIQAPIQueryCommand, whose bytes GetBytes logs and returns.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions
{
    public class CLIQAPIRemotePDCloseSessionCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDCloseSessionCommand(DateTime securedSessionTime, int securedSessionCommandIndex,
            ProtectedBytes kProgSession)
        {
            SecuredSessionTime = securedSessionTime;
            KProgSession = kProgSession;
            SecuredSessionCommandIndex = securedSessionCommandIndex;
        }

        #region Properties

        public DateTime SecuredSessionTime { get; set; }
        public ProtectedBytes KProgSession { get; set; }
        public int SecuredSessionCommandIndex { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each call clears the payload and rebuilds it from the current property values. The
        /// command text is then logged once through the service-located ILogManager and twice
        /// through LogManager.
        /// </summary>
        public byte[] GetBytes()
        {
            CLIQAPIQueryCommand cmd = CreateCLIQAPICommand(CLIQAPIPDPort.Key);
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("GetBytes() called. Command: " + cmd.ToString());
            LogManager.LogCommand("Close session", false);
            LogManager.LogCommand(cmd.ToString(), true);
            return cmd.GetBytes();
        }

        private CLIQAPIQueryCommand CreateCLIQAPICommand(CLIQAPIPDPort destinationPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ClearData();
            ushort SecuredSessionDate = cliqDateTime.GetCLIQDate(this.SecuredSessionTime);
            ushort SecuredSessionTime = cliqDateTime.GetCLIQTime(this.SecuredSessionTime);
            // The seconds come straight from DateTime.Second, so this byte is always 0 to 59. The
            // local names hide the properties, which is why this. is used.
            byte SecuredSessionTimeSec = (byte)(this.SecuredSessionTime.Second);
            AddWordToData(SecuredSessionDate);
            AddWordToData(SecuredSessionTime);
            AddByteToData(SecuredSessionTimeSec);
            // An index that is negative or above 65535 is cut to its low 16 bits by this cast.
            AddWordToData((ushort)SecuredSessionCommandIndex);
            return new CLIQAPIQueryCommand(destinationPort, (byte)CLIQAPICommandType.CLIQAPI_PD_COMMAND_CLOSE_SESSION, CommandData, KProgSession);
        }
        #endregion
    }
}
