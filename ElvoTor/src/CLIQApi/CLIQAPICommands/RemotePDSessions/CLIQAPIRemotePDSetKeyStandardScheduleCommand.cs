/*
 * Builds the request that sets a key's weekly standard schedule, as bytes for the key port. After
 * the session header it writes fourteen words, one from/to pair for each day, in the fixed order
 * Sunday through Saturday. An enabled day writes its FromTime and ToTime converted by GetCLIQTime.
 * A disabled day writes the GetCLIQTimeNone value for both words, so the payload has the same
 * length whichever days are enabled. The payload and KProgSession are passed to a
 * CLIQAPIQueryCommand.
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
    public class CLIQAPIRemotePDSetKeyStandardScheduleCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDSetKeyStandardScheduleCommand(DateTime securedSessionTime, int securedSessionCommandIndex, ProtectedBytes kProgSession, KeyStandardSchedule schedule)
        {
            SecuredSessionTime = securedSessionTime;
            KProgSession = kProgSession;
            SecuredSessionCommandIndex = securedSessionCommandIndex;
            Schedule = schedule;
        }

        #region Properties

        public DateTime SecuredSessionTime { get; set; }
        public ProtectedBytes KProgSession { get; set; }
        public int SecuredSessionCommandIndex { get; set; }
        public KeyStandardSchedule Schedule { get; set; }

        #endregion

        #region Methods

        public byte[] GetBytes()
        {
            CLIQAPIQueryCommand cmd = CreateCLIQAPICommand(CLIQAPIPDPort.Key);
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("GetBytes() called. Command: " + cmd.ToString());
            LogManager.LogCommand("Set key standard schedule", false);
            LogManager.LogCommand(cmd.ToString(), true);
            return cmd.GetBytes();
        }

        private CLIQAPIQueryCommand CreateCLIQAPICommand(CLIQAPIPDPort destinationPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ClearData();
            // The local ushort SecuredSessionTime hides the DateTime property, so this. is needed
            // to read the property here and on the next two lines.
            ushort SecuredSessionDate = cliqDateTime.GetCLIQDate(this.SecuredSessionTime);
            ushort SecuredSessionTime = cliqDateTime.GetCLIQTime(this.SecuredSessionTime);
            byte SecuredSessionTimeSec = (byte)(this.SecuredSessionTime.Second);
            AddWordToData(SecuredSessionDate);
            AddWordToData(SecuredSessionTime);
            AddByteToData(SecuredSessionTimeSec);
            // The int index is cut to its low 16 bits, so 70000 is sent as 4464.
            AddWordToData((ushort)SecuredSessionCommandIndex);
            // This value is computed once and used for both words of every disabled day, so a
            // disabled day is always sent as 1440, 1440.
            ushort None = GetCLIQTimeNone();
            // The order of these seven blocks is the order on the wire. Moving a block changes
            // which position in the payload a day's times go to.
            if (this.Schedule.Sunday.Enabled)
            {
                // Only Enabled is checked. An enabled day whose FromTime or ToTime is null makes
                // .Value throw InvalidOperationException partway through the payload.
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Sunday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Sunday.ToTime.Value));
            }
            else
            {
                // Times stored on a disabled day are ignored; only the marker is written.
                AddWordToData(None);
                AddWordToData(None);
            }
            if (this.Schedule.Monday.Enabled)
            {
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Monday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Monday.ToTime.Value));
            }
            else
            {
                AddWordToData(None);
                AddWordToData(None);
            }
            if (this.Schedule.Tuesday.Enabled)
            {
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Tuesday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Tuesday.ToTime.Value));
            }
            else
            {
                AddWordToData(None);
                AddWordToData(None);
            }
            // Wednesday is the fourth pair, at words 7 and 8 after the header, counting from 1.
            if (this.Schedule.Wednesday.Enabled)
            {
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Wednesday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Wednesday.ToTime.Value));
            }
            else
            {
                AddWordToData(None);
                AddWordToData(None);
            }
            if (this.Schedule.Thursday.Enabled)
            {
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Thursday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Thursday.ToTime.Value));
            }
            else
            {
                AddWordToData(None);
                AddWordToData(None);
            }
            if (this.Schedule.Friday.Enabled)
            {
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Friday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Friday.ToTime.Value));
            }
            else
            {
                AddWordToData(None);
                AddWordToData(None);
            }
            // Saturday is the last pair. Nothing marks the end of the list, so the count of seven
            // days is fixed by this method alone.
            if (this.Schedule.Saturday.Enabled)
            {
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Saturday.FromTime.Value));
                AddWordToData(cliqDateTime.GetCLIQTime(this.Schedule.Saturday.ToTime.Value));
            }
            else
            {
                AddWordToData(None);
                AddWordToData(None);
            }
            return new CLIQAPIQueryCommand(destinationPort, (byte)CLIQAPICommandType.CLIQAPI_PD_COMMAND_SET_STANDARD_SCHEDULE, CommandData, KProgSession);
        }

        /// <summary>
        /// The marker is written as it is, in place of both converted times of a disabled day, and
        /// is never passed through GetCLIQTime.
        /// </summary>
        private ushort GetCLIQTimeNone()
        {
            return 24 * 60; // Number of minutes in a day, 24:00 !!!
        }

        #endregion
    }
}
