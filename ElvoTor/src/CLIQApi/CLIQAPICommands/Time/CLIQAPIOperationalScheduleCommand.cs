/*
 * Reads one day of a key's standard weekly schedule from a CLIQ device and stores it in a
 * KeyStandardSchedule. Send issues a one-byte query carrying the index, with no session key. It
 * requires a nine-byte answer and reads only data bytes 4 to 7. Byte 5 selects the weekday and,
 * together with byte 4, the start time; bytes 6 and 7 give the end time. The date part comes from
 * the matching day already held in the electronic key's schedule. The new day is written into the
 * keyStandardSchedule argument, not into the electronic key.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Time
{
    /// <summary>
    /// Command for CLIQAPIOperationalScheduleCommand
    /// </summary>
    public class CLIQAPIOperationalScheduleCommand : CLIQAPICommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CLIQAPIOperationalScheduleCommand()
        { }

        /// <summary>
        /// Sends the command to the CLIQ AP and waits for a response
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort, int index, ElectronicKey electronicKey, KeyStandardSchedule keyStandardSchedule)
        {
            // The response is logged before its result is checked, so failed responses are logged
            // too.
            CLIQAPIResponseCommand Response = GetCommand(pdPort, index).Send();
            LogManager.LogCommand(Response.ToString(), true);
            // This check and the length check sit outside the try block, so their exceptions reach
            // the caller unwrapped.
            Response.Result.ThrowException();
            Response.CheckDataLength(9);
            // Any failure below, such as ScheduleData not being a KeyStandardSchedule or an
            // out-of-range time, is rethrown as a parse exception.
            try
            {
                DateTime? FromTimeReedFromPD = ((KeyStandardSchedule)electronicKey.ScheduleData).Monday.FromTime;
                DateTime? ToTimeReedFromPD = ((KeyStandardSchedule)electronicKey.ScheduleData).Monday.ToTime;

                KeyStandardScheduleDay Day = new KeyStandardScheduleDay();
                int FromHour = 0, ToHour = 0;
                int FromMinut = 0, ToMinut = 0;
                int currentDay = 0;
                int currentMonth = 0;
                int currentYear = 0;

                // These default to the date of DateTime.MinValue and are kept when the stored day
                // lacks either time. The chain below picks the weekday whose From value is the
                // highest one not above DTA[5]; Saturday runs up to 127.
                int tmpYearFrom = DateTime.MinValue.Year, tmpMonthFrom = DateTime.MinValue.Month, tmpDayFrom = DateTime.MinValue.Day;
                int tmpYearTo = DateTime.MinValue.Year, tmpMonthTo = DateTime.MinValue.Month, tmpDayTo = DateTime.MinValue.Day;



                //Check what day we redieved data for
                if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.SundayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.MondayFrom)
                { currentDay = (byte)ScheduleDayOfWeek.SundayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Sunday; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.MondayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.TuesdayFrom)
                { currentDay = (byte)ScheduleDayOfWeek.MondayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Monday; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.TuesdayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.WednesdayFrom)
                { currentDay = (byte)ScheduleDayOfWeek.TuesdayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Tuesday; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.WednesdayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.ThursdayFrom)
                { currentDay = (byte)ScheduleDayOfWeek.WednesdayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Wednesday; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.ThursdayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.FridayFrom)
                { currentDay = (byte)ScheduleDayOfWeek.ThursdayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Thursday; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.FridayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.SaturdayFrom)
                { currentDay = (byte)ScheduleDayOfWeek.FridayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Friday; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.SaturdayFrom && Response.DTA[5] < 128)
                { currentDay = (byte)ScheduleDayOfWeek.SaturdayFrom; Day = ((KeyStandardSchedule)electronicKey.ScheduleData).Saturday; }
                else
                {
                    // A DTA[5] below SundayFrom, or one of 128 or more, leaves the schedule
                    // unchanged without any error.
                    return;
                }
                // The date is copied only when both times are set, so a half-set day takes both
                // dates from DateTime.MinValue.
                if (Day.FromTime != null && Day.ToTime != null)
                {
                    tmpYearFrom = Day.FromTime.Value.Year;
                    tmpMonthFrom = Day.FromTime.Value.Month;
                    tmpDayFrom = Day.FromTime.Value.Day;
                    tmpYearTo = Day.ToTime.Value.Year;
                    tmpMonthTo = Day.ToTime.Value.Month;
                    tmpDayTo = Day.ToTime.Value.Day;
                }
                // DTA[5] minus the weekday base forms the high byte of a count of minutes.
                // Example: a high byte of 1 and DTA[4] of 44 give 300 minutes, so the time is
                // 5:00. The end time also subtracts the weekday chosen from DTA[5], not one taken
                // from DTA[7].
                FromHour = (Response.DTA[4] + 256 * (Response.DTA[5] - currentDay)) / 60;
                ToHour = (Response.DTA[6] + 256 * (Response.DTA[7] - currentDay)) / 60;
                FromMinut = (Response.DTA[4] + 256 * (Response.DTA[5] - currentDay)) - (FromHour * 60);
                ToMinut = (Response.DTA[6] + 256 * (Response.DTA[7] - currentDay)) - (ToHour * 60);

                //Set settings on electronic key
                KeyStandardScheduleDay day = new KeyStandardScheduleDay();
                // A count of 1440 minutes or more gives an hour of 24 or above, and this
                // constructor then throws; that is reported as a parse exception.
                day.FromTime = new DateTime(tmpYearFrom, tmpMonthFrom, tmpDayFrom, FromHour, FromMinut, 0);
                day.ToTime = new DateTime(tmpYearTo, tmpMonthTo, tmpDayTo, ToHour, ToMinut, 0);
                // Every day read back is marked enabled, whatever its times.
                day.Enabled = true;

                // Repeats the weekday ranges of the first chain; the earlier return guarantees
                // exactly one branch matches.
                if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.SundayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.MondayFrom)
                { keyStandardSchedule.Sunday = day; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.MondayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.TuesdayFrom)
                { keyStandardSchedule.Monday = day; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.TuesdayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.WednesdayFrom)
                { keyStandardSchedule.Tuesday = day; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.WednesdayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.ThursdayFrom)
                { keyStandardSchedule.Wednesday = day; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.ThursdayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.FridayFrom)
                { keyStandardSchedule.Thursday = day; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.FridayFrom && Response.DTA[5] < (byte)ScheduleDayOfWeek.SaturdayFrom)
                { keyStandardSchedule.Friday = day; }
                else if (Response.DTA[5] >= (byte)ScheduleDayOfWeek.SaturdayFrom && Response.DTA[5] < 128)
                { keyStandardSchedule.Saturday = day; }

            }
            catch (Exception ex)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
        }

        #region Private Methods
        /// <summary>
        /// The payload is the index truncated to a single byte. For example, an index of 256 is
        /// sent as 0.
        /// </summary>
        private CLIQAPIQueryCommand GetCommand(CLIQAPIPDPort port, int index)
        {
            ClearData();
            AddByteToData((byte)index);
            // A null session key is passed, so this query carries no key.
            return new CLIQAPIQueryCommand(port, 0x4B, CommandData, null);
        }
        #endregion

    }
}
