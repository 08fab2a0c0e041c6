/*
 * Converts an SGUFI date value, a count of days that may include a fraction, to a DateTime.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public static class SGUFIDateTime
    {
        public static DateTime FromSGUFI(double value)
        {
            DateTime result = new DateTime(1899, 12, 30); //przyjęty przez formatkę SGUFI początek nowej "rachuby czasu"
            // The fraction becomes the time of day: 1.5 gives noon of the day after the start.
            return result.AddDays(value);
        }

    }
}
