/*
 * Packs a revalidation time into an int, with days in the upper 16 bits, hours in bits 8-15 and
 * minutes in bits 0-7, and unpacks it again.
 */
using ElvoTor.DataModel.SubModel.Configuration.Sub;

namespace ElvoTor.Utils.Settings
{
    public class ConfigurationRevalidationTimeUtils
    {
        public int ValueToRevalidationDays(int idleTime)
        {
            return (int)((idleTime & 0xFFFF0000) >> 16);
        }
        public int ValueToRevalidationHours(int idleTime)
        {
            return (idleTime & 0xFF00)>>8;
        }
        public int ValueToRevalidationMinutes(int idleTime)
        {
            return idleTime & 0xFF;
        }
        public int ValueToTotalRevalidationMinutes(int idleTime)
        {
            int result =  0;
            // For example, 1 day 2 hours 30 minutes packs to 66078, and its total is 1440 + 120 +
            // 30 = 1590 minutes.
            result += ValueToRevalidationDays(idleTime) *24*60;
            result += ValueToRevalidationHours(idleTime) * 60;
            result += ValueToRevalidationMinutes(idleTime);

            return result;
        }
        public int DaysHoursAndMinutesToValue(int days, int hours, int minutes)
        {
            return (days << 16) + (hours<<8) + minutes;
        }
    }
}
