
/*
 * Packs idle hours into the upper 16 bits of an int and minutes into the lower 16 bits. For
 * example, 2 hours 30 minutes gives (2 << 16) + 30 = 131102, which unpacks back to 2 and 30.
 */
namespace ElvoTor.Utils.Settings
{
    public class ConfigurationCKeyIdleTimeUtils
    {
        public int ValueToCKeyIdleHours(int idleTime)
        {
            return (int)((idleTime & 0xFFFF0000) >> 16);
        }
        public int ValueToCKeyIdleMinutes(int idleTime)
        {
            return idleTime & 0x0000FFFF;
        }
        public int HoursAndMinutesToValue(int hours, int minutes)
        {
            return (hours << 16) + minutes;
        }
    }
}
