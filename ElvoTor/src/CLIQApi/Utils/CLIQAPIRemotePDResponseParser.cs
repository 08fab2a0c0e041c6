using System;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Reads what a key answered to a remote PD session, as the controller returns it: one
    /// response frame (KEY, ADR, SRC, ACK, SLN, DTA, CKS) a command, each as hex text followed by
    /// the command separator, in the order of the commands of CLIQAPIRemotePDCommandGenerator.
    /// </summary>
    public static class CLIQAPIRemotePDResponseParser
    {
        /// <summary>
        /// Audit trail events have the 12-byte layout of CLIQAPIReadAuditTrailCommand.
        /// </summary>
        private const int AuditTrailEventLength = 12;

        /// <summary>
        /// Each frame is decrypted with the session key; the frames whose data then holds whole
        /// events are the audit trail's, the others (session, validity, schedule, LOAL answers)
        /// are skipped. The filter is applied as a read on the programming device applies it.
        /// </summary>
        public static List<KeyAuditTrailItem> ParseReadAuditTrailRepsonse(string resultData, ProtectedBytes sessionKey, JobExtraDataAuditTrailFilter filter, ElectronicKey electronicKey)
        {
            List<CLIQAPIAuditTrailEventInformation> events = new List<CLIQAPIAuditTrailEventInformation>();
            HexadecimalUtils hexadecimalUtils = new HexadecimalUtils();
            CLIQAPICommand reader = new CLIQAPICommand();

            foreach (string frameHex in (resultData ?? "").Split(new string[] { ElvoTor.Actions.Definitions.CommandSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                byte[] frame = hexadecimalUtils.HexadecimalToByteArray(frameHex.Trim());

                if (frame.Length < 6 || frame[0] != CLIQAPIResponseCommand.ValidKEY || frame.Length != frame[4] + 6)
                {
                    continue;
                }

                CLIQAPIResponseCommand response = new CLIQAPIResponseCommand();
                response.KEY = frame[0];
                response.ADR = frame[1];
                response.SRC = frame[2];
                response.ACK = (CLIQAPIResponseACK)frame[3];
                response.SLN = frame[4];
                response.DTA = frame.Skip(5).Take(frame[4]).ToArray();
                response.CKS = frame[frame.Length - 1];

                if (response.SLN == 0 || !response.CheckResponseCKS())
                {
                    continue;
                }

                try
                {
                    response.DecryptForRemotePDAuditTail(sessionKey);
                }
                catch (Exception)
                {
                    continue;
                }

                if (response.DTA.Length == 0 || response.DTA.Length % AuditTrailEventLength != 0)
                {
                    continue;
                }

                for (int offset = 0; offset < response.DTA.Length; offset += AuditTrailEventLength)
                {
                    events.Add(reader.GetAuditTrailEventFromData(response.DTA, offset));
                }
            }

            if (filter != null && filter.FilterMode == AuditTrailFilterMode.NumberLastEvents)
            {
                events = events.Take(filter.NumberOfLastEvents).ToList();
            }
            else if (filter != null && filter.FilterMode == AuditTrailFilterMode.SpecificDates)
            {
                events = events.FindAll(e => (!filter.FromDate.HasValue || e.DateTime >= filter.FromDate.Value) && (!filter.ToDate.HasValue || e.DateTime <= filter.ToDate.Value));
            }

            return new ElectronicKeyActions().GetKeyAuditTrailItems(electronicKey, events);
        }
    }
}
