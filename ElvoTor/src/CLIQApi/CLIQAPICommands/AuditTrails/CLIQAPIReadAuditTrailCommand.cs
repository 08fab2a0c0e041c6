/*
 * Requests one audit trail event by number and parses it into a CLIQAPIAuditTrailEventInformation.
 * Send builds the payload and logs the exchange. It then decrypts the response when a session key
 * is set, throws on a failed result, checks the data length and parses from offset 0.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.AuditTrails
{
    public class CLIQAPIReadAuditTrailCommand : CLIQAPICommand
    {
        public CLIQAPIReadAuditTrailCommand(ushort auditNumber, ProtectedBytes sessionKeyA3)
        {
            AuditNumber = auditNumber;
            SessionKeyA3 = sessionKeyA3;
        }

        public ProtectedBytes SessionKeyA3 { get; set; }

        public ushort AuditNumber { get; set; }

        public CLIQAPIAuditTrailEventInformation Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            LogManager.LogCommand(StringResources.CliqAPIRequestAuditTrailsQueryCommand, false);
            LogManager.LogCommand(cliqAPIQueryCommand.ToString());
            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());
            // With a null key the query is built without one and the response is left undecrypted.
            // Decryption happens before the result and the data are read.
            if (SessionKeyA3 != null)
            {
                cliqAPIResponse.Decrypt(SessionKeyA3);
            }

            cliqAPIResponse.Result.ThrowException();

            cliqAPIResponse.CheckDataLength(12);
            try
            {
                return GetAuditTrailEventFromData(cliqAPIResponse.DTA, 0);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            AddWordToData(AuditNumber);
            AddWordToData(0);
            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b00110111, CommandData, SessionKeyA3);
        }
    }
}
