/*
 * Builds the request that sets a key's validity period, as bytes for the key port. A switch on
 * ValidityMode sets four words: from-date, from-time, to-date and to-time. These are written after
 * the session header. Always writes all zeros, and Never writes the fixed pattern 2, 1, 1, 1.
 * FromTo writes the CLIQ date and time of FromDateTime and then of ToDateTime.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions
{
    public class CLIQAPIRemotePDSetKeyValidityCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDSetKeyValidityCommand(DateTime securedSessionTime, int securedSessionCommandIndex, ProtectedBytes kProgSession, KeyValidityMode validityMode, DateTime? fromDateTime, DateTime? toDateTime)
        {
            SecuredSessionTime = securedSessionTime;
            KProgSession = kProgSession;
            SecuredSessionCommandIndex = securedSessionCommandIndex;
            ValidityMode = validityMode;
            FromDateTime = fromDateTime;
            ToDateTime = toDateTime;
        }

        #region Properties

        public DateTime SecuredSessionTime { get; set; }
        public ProtectedBytes KProgSession { get; set; }
        public int SecuredSessionCommandIndex { get; set; }
        public KeyValidityMode ValidityMode { get; set; }
        public DateTime? FromDateTime { get; set; }
        public DateTime? ToDateTime { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The payload is rebuilt from the current properties on each call. The step that logs "Set
        /// key validity" runs only after the build succeeds, so a failed FromTo build leaves no
        /// command log.
        /// </summary>
        public byte[] GetBytes()
        {
            CLIQAPIQueryCommand cmd = CreateCLIQAPICommand(CLIQAPIPDPort.Key);
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("GetBytes() called. Command: " + cmd.ToString());
            LogManager.LogCommand("Set key validity", false);
            LogManager.LogCommand(cmd.ToString(), true);
            return cmd.GetBytes();
        }

        private CLIQAPIQueryCommand CreateCLIQAPICommand(CLIQAPIPDPort destinationPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ClearData();
            ushort fd = 0;
            ushort ft = 0;
            ushort td = 0;
            ushort tt = 0;
            // Any KeyValidityMode not handled in the switch leaves all four words at zero, which
            // gives the same bytes as Always.
            switch (ValidityMode)
            {
                // In Always and Never modes FromDateTime and ToDateTime are not read, so they may
                // be null.
                case KeyValidityMode.Always:
                    fd = 0;
                    ft = 0;
                    td = 0;
                    tt = 0;
                    break;
                case KeyValidityMode.Never:
                    fd = 2;
                    ft = 1;
                    td = 1;
                    tt = 1;
                    break;
                case KeyValidityMode.FromTo:
                    // FromTo needs both dates. A null one makes .Value throw
                    // InvalidOperationException after ClearData has already emptied the payload.
                    fd = cliqDateTime.GetCLIQDate(FromDateTime.Value);
                    ft = cliqDateTime.GetCLIQTime(FromDateTime.Value);
                    td = cliqDateTime.GetCLIQDate(ToDateTime.Value);
                    tt = cliqDateTime.GetCLIQTime(ToDateTime.Value);
                    break;
            }
            // The four validity words are computed before the header but written after it, so the
            // header still comes first in the payload.
            ushort SecuredSessionDate = cliqDateTime.GetCLIQDate(this.SecuredSessionTime);
            ushort SecuredSessionTime = cliqDateTime.GetCLIQTime(this.SecuredSessionTime);
            byte SecuredSessionTimeSec = (byte)(this.SecuredSessionTime.Second);
            AddWordToData(SecuredSessionDate);
            AddWordToData(SecuredSessionTime);
            AddByteToData(SecuredSessionTimeSec);
            // The int index is cut to its low 16 bits before it is written.
            AddWordToData((ushort)SecuredSessionCommandIndex);
            AddWordToData(fd);
            AddWordToData(ft);
            AddWordToData(td);
            AddWordToData(tt);
            return new CLIQAPIQueryCommand(destinationPort, (byte)CLIQAPICommandType.CLIQAPI_PD_COMMAND_SET_VALID_PERIOD, CommandData, KProgSession);
        }
        #endregion
    }
}
