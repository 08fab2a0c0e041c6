/*
 * Converts between DateTime and compact numeric values (minutes since midnight, a day count and a
 * 1-based weekday), and back from the day and minute counts to DateTime.
 */
using System;

namespace ElvoTor.CLIQ.CLIQObjects
{
    public class CLIQDateTime
    {
        byte[] month_table = new byte[12] { 0, 0, 3, 3, 4, 4, 5, 5, 5, 6, 6, 7 };


        public CLIQDateTime()
        {

        }

        public ushort GetCLIQTime(DateTime dateTime)
        {
            // Minutes since midnight. For example, 13:45 gives 60*13+45 = 825, and the largest
            // value, at 23:59, is 1439.
            return (ushort)(60 * dateTime.Hour + dateTime.Minute);
        }

        public ushort GetCLIQDate(DateTime dateTime)
        {
            byte yearOfCentury = (byte)(dateTime.Year % 100);
            int century = (int)(Math.Truncate(dateTime.Year / 100.0)) % 100;
            ushort result = (ushort)(Math.Truncate(yearOfCentury * 365.0 + yearOfCentury / 4) + 31 * (dateTime.Month - 1) + dateTime.Day - month_table[dateTime.Month - 1]);
            // Only years whose century value is 20 or 21 (2000 to 2199) get a correction; other
            // years return the uncorrected sum.
            if (century == 20)
            {
                if (((dateTime.Year & 3) != 0) || (dateTime.Month > 2))
                    result++;
            }
            if (century == 21)
            {
                result += 36525;
                if ((dateTime.Year % 4 == 0) && (yearOfCentury > 0))
                {
                    if (dateTime.Month > 3)
                        result--;
                }
            }
            return result;
        }

        public byte GetCLIQDayOfWeek(DateTime dateTime)
        {
            // DayOfWeek counts Sunday as 0, so Sunday becomes 1 and Saturday becomes 7.
            return (byte)(((int)dateTime.DayOfWeek) + 1);
        }

        public DateTime CLIQDateToDate(ushort CLIQDate)
        {
            DateTime m_CLIQDate = new DateTime(2000, 1, 1);
            // Day 1 is the base date itself, so a value of 0 gives the day before it.
            m_CLIQDate = m_CLIQDate.AddDays(CLIQDate - 1);
            return m_CLIQDate;
        }

        public DateTime CLIQTimeToTime(ushort CLIQTime)
        {
            // The date part stays at the default DateTime in year 1; only the time of day carries
            // meaning.
            DateTime m_CLIQTime = new DateTime();
            m_CLIQTime = m_CLIQTime.AddMinutes(CLIQTime);
            return m_CLIQTime;
        }

        public DateTime CLIQDateTimeToDateTime(ushort CLIQDate, ushort CLIQTime)
        {
            DateTime m_CLIQDateTime = CLIQDateToDate(CLIQDate);
            m_CLIQDateTime = m_CLIQDateTime.AddMinutes(CLIQTime);
            return m_CLIQDateTime;
        }

    }
}
