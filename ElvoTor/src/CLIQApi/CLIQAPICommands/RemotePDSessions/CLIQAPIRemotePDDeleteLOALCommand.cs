/*
 * Builds the bytes of a keyed query for the key port without sending it. GetQuery encodes the
 * session time with CLIQDateTime, then adds the command index and two zero words, and keys the
 * query with KProgSession. GetBytes logs the request to the technical log and to the command log
 * before returning its bytes.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions
{
    public class CLIQAPIRemotePDDeleteLOALCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDDeleteLOALCommand(DateTime securedSessionTime, int securedSessionCommandIndex, ProtectedBytes kProgSession)
        {
            SecuredSessionTime = securedSessionTime;

            KProgSession = kProgSession;

            SecuredSessionCommandIndex = securedSessionCommandIndex;
        }

        public DateTime SecuredSessionTime { get; set; }

        public ProtectedBytes KProgSession { get; set; }

        public int SecuredSessionCommandIndex { get; set; }

        public byte[] GetBytes()
        {
            CLIQAPIQueryCommand query = GetQuery(CLIQAPIPDPort.Key);

            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("CLIQAPIRemotePDDeleteLOALCommand:GetBytes: Request " 
                + query.ToString());

            LogManager.LogCommand("CLIQAPIRemotePDDeleteLOALCommand:GetBytes: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            return query.GetBytes();
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();

            ClearData();

            // Date and time come from CLIQDateTime as 16-bit words; the seconds go separately as
            // one byte, 0 to 59 from DateTime.Second.
            ushort qDate = cliqDateTime.GetCLIQDate(SecuredSessionTime);
            ushort qTime = cliqDateTime.GetCLIQTime(SecuredSessionTime);
            byte qSecond = (byte)SecuredSessionTime.Second;

            AddWordToData(qDate);
            AddWordToData(qTime);
            AddByteToData(qSecond);

            // The cast to ushort keeps the low 16 bits, so an index of 65536 is sent as 0.
            AddWordToData((ushort)SecuredSessionCommandIndex);

            // Two zero words follow the index; they carry no value from this command's fields.
            AddWordToData(0);
            AddWordToData(0);

            return new CLIQAPIQueryCommand(pdPort, 83, CommandData, KProgSession);
        }
    }
}
