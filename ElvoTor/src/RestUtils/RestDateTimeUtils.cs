/*
 * Writes a DateTime as slash-separated URL segments and parses a fixed-width 19-character string
 * back, returning null rather than throwing.
 */
using System;
namespace ElvoTor.RestUtils
{
    public static class RestDateTimeUtils
    {
        public static string DateTimeToURLParameter(DateTime dateTime)
        {
            // Fields are unpadded (month 3 writes "3"), so such output falls short of the 19
            // characters the parser below needs.
            return string.Format("{0}/{1}/{2}/{3}/{4}/{5}", dateTime.Year, dateTime.Month, dateTime.Day,
                                                            dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        public static DateTime? URLParameterToDateTime(string value)
        {
            try
            {
                if (value == null) return null;
                if (value.Length != 19) return null;

                // The year sits at positions 0 to 3, with two-digit fields at 5, 8, 11, 14 and 17;
                // the separator characters are not checked.
                var year = int.Parse(value.Substring(0, 4));
                var month = int.Parse(value.Substring(5, 2));
                var day = int.Parse(value.Substring(8, 2));
                var hour = int.Parse(value.Substring(11, 2));
                var minute = int.Parse(value.Substring(14, 2));
                var second = int.Parse(value.Substring(17, 2));

                return new DateTime(year, month, day, hour, minute, second);
            }
            catch
            {
                // Non-digit text or out-of-range values such as month 13 throw, and end here as
                // null.
                return null;
            }
        }
    }
}
