/*
 * Reads the same kinds of values as its base, but integers are big-endian and dates are seven
 * separate 16-bit fields. Because ReadInteger is overridden, inherited length-prefixed reads such
 * as ReadString and ReadBytes also take big-endian prefixes. ReadWord, ReadShort and ReadDateTime
 * are hidden with new, so they apply only when the caller's variable is typed as this class.
 */
using System;
using ElvoTor.Utils.IO;
using ElvoTor.Utils.Security;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public class CustomSGUFIPreviewInfoMemoryStreamReader : CustomSGUFIMemoryStreamReader, ICustomStreamReader
    {
        public CustomSGUFIPreviewInfoMemoryStreamReader(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Opis metody: Odczytuje integer
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public override int ReadInteger()
        {
            byte[] data = new byte[4];
            int length = this.Read(data, 0, data.Length);

            // The most significant byte comes first, so 00 00 01 02 gives 258.
            return (data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
        }

        /// <summary>
        /// Opis metody: Odczytuje ushort
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public new UInt16 ReadWord()
        {
            byte[] data = new byte[2];
            int length = this.Read(data, 0, data.Length);

            return (UInt16)((data[0] << 8) | data[1]);
        }

        /// <summary>
        /// Opis metody: Odczytuje short
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public new short ReadShort()
        {
            byte[] data = new byte[2];
            int length = this.Read(data, 0, data.Length);

            // The cast reads the top bit as the sign, so FF FE gives -2.
            return (short)((data[0] << 8) | data[1]);
        }

        /// <summary>
        /// Opis metody: Odczytuje datę
        /// </summary>
        /// <returns>Odczytana data</returns>
        public new DateTime ReadDateTime()
        {
            int year = this.ReadWord();
            int month = this.ReadWord();
            int day = this.ReadWord();
            int hour = this.ReadWord();
            int min = this.ReadWord();
            int sec = this.ReadWord();
            int msec = this.ReadWord();

            // Uses the same empty-date marker as the base reader. Other values go straight to the
            // DateTime constructor, which throws ArgumentOutOfRangeException for an out-of-range
            // field such as month 0.
            if (year == 1899)
                if (month == 12 && day == 30 && hour == 0 && min == 0 && sec == 0 && msec == 0)
                    return DateTime.MinValue;


            return new DateTime(year, month, day, hour, min, sec, msec);
        }
    }
}
