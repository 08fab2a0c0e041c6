/*
 * Builds, without sending or logging, the bytes of a key-port query that carries a session time
 * and the KProgSession key bytes. The whole query is keyed by Krm rather than by KProgSession.
 * GetBytes only calls GetQuery and returns its bytes.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions
{
    public class CLIQAPIRemotePDOpenSessionCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDOpenSessionCommand(DateTime securedSessionTime, ProtectedBytes kProgSession,
            ProtectedBytes krm)
        {
            SecuredSessionTime = securedSessionTime;

            KProgSession = kProgSession;

            Krm = krm;
        }

        public DateTime SecuredSessionTime { get; set; }

        public ProtectedBytes KProgSession { get; set; }

        public ProtectedBytes Krm { get; set; }

        public byte[] GetBytes()
        {
            return GetQuery(CLIQAPIPDPort.Key).GetBytes();
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();

            ClearData();

            ushort qDate = cliqDateTime.GetCLIQDate(SecuredSessionTime);
            ushort qTime = cliqDateTime.GetCLIQTime(SecuredSessionTime);
            // The seconds are sent apart from the time word as a single byte, 0 to 59.
            byte qSecond = (byte)SecuredSessionTime.Second;

            AddWordToData(qDate);
            AddWordToData(qTime);
            AddByteToData(qSecond);

            AddWordToData(0);

            // A zero word separates the time fields from the KProgSession bytes, which are
            // appended as GetData returns them.
            AddBytesToData(KProgSession.GetData());

            return new CLIQAPIQueryCommand(pdPort, 163, CommandData, Krm);
        }
    }
}
