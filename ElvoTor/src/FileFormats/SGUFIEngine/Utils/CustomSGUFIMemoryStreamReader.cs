/*
 * Wraps a byte array in a MemoryStream and reads typed values from the current position, with each
 * read advancing Position. Multi-byte numbers go through BitConverter, so they use the machine's
 * byte order, which is little-endian on common platforms. ReadString, ReadStringAsBytes and
 * ReadBytes first call the virtual ReadInteger for their length prefix, so a subclass that
 * overrides it changes how every prefix is decoded. Only ReadFixedBytes checks bounds, and the
 * string and byte-array readers all pass through it.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using ElvoTor.Utils.IO;
using ElvoTor.Utils.Security;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public class CustomSGUFIMemoryStreamReader : MemoryStream, ICustomStreamReader
    {
        public CustomSGUFIMemoryStreamReader(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Takes every remaining byte, and gives an empty array when Position equals Length.
        /// </summary>
        public byte[] ReadToEnd()
        {
            return this.ReadFixedBytes((int)(this.Length - this.Position));
        }

        /// <summary>
        /// Opis metody: Czyta String
        /// </summary>
        /// <param name="length">Wielkość stringa do odczytu</param>
        /// <returns>Odczytany string</returns>
        public string ReadFixedString(int length)
        {
            byte[] data = this.ReadFixedBytes(length);

            // Bytes that are valid UTF-8, including pure ASCII and empty input, are decoded as
            // UTF-8. Anything else is decoded as Windows-1250, so text that happens to be valid
            // UTF-8 is never read as 1250.
            if (this.IsUTF8(data))
                return Encoding.UTF8.GetString(data);
            else
                return Encoding.GetEncoding(1250).GetString(data); //CP1250|Windows-1250 string
        }

        public string ReadString()
        {
            int length = this.ReadInteger();
            // Trailing NUL padding is removed: a prefix of 5 with bytes 61 62 00 00 00 gives "ab".
            // A negative prefix throws EndOfStreamException from ReadFixedBytes.
            return this.ReadFixedString(length).TrimEnd('\0');
        }

        public byte[] ReadStringAsBytes()
        {
            int length = this.ReadInteger();
            return this.ReadFixedBytes(length);
        }

        public bool ReadBoolean()
        {
            // Any nonzero byte counts as true, not just 1.
            if (this.ReadByte() == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Opis metody: Odczytuje bajt
        /// </summary>
        /// <returns>Odczytany bajt</returns>
        public new byte ReadByte()
        {
            // This hides Stream.ReadByte rather than overriding it, so a caller holding this
            // object as a Stream still gets the int version.
            return (byte)base.ReadByte();
        }

        /// <summary>
        /// Opis metody: Odczytuje integer
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public virtual int ReadInteger()
        {
            // Virtual, so a subclass can change the byte order of this value and of every length
            // prefix read through it.
            byte[] data = new byte[4];
            int length = this.Read(data, 0, data.Length);

            return BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Opis metody: Odczytuje ushort
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public UInt16 ReadWord()
        {
            byte[] data = new byte[2];
            int length = this.Read(data, 0, data.Length);

            return BitConverter.ToUInt16(data, 0);
        }

        /// <summary>
        /// Opis metody: Odczytuje short
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public short ReadShort()
        {
            byte[] data = new byte[2];
            int length = this.Read(data, 0, data.Length);

            return BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// Opis metody: Odczytuje long
        /// </summary>
        /// <returns>Odczytany integer</returns>
        public long ReadLong()
        {
            byte[] data = new byte[8];
            int length = this.Read(data, 0, 8);

            return BitConverter.ToInt64(data, 0);
        }

        public double ReadDouble()
        {
            byte[] data = new byte[8];
            int length = this.Read(data, 0, 8);

            return BitConverter.ToDouble(data, 0);
        }

        public DateTime ReadDateTime()
        {
            // The double is an OLE Automation date: whole days since 1899-12-30 plus the time of
            // day as a fraction, so 1.5 becomes 1899-12-31 12:00.
            double time = this.ReadDouble();
            DateTime result = new DateTime(1899, 12, 30);
            result = result.AddDays(time);

            // A value of exactly zero, the epoch itself, is mapped to DateTime.MinValue as the
            // empty-date marker.
            if (result.Year == 1899)
                if (result.Month == 12 && result.Day == 30 && result.Hour == 0 && result.Minute == 0 && result.Second == 0 && result.Millisecond == 0)
                    return DateTime.MinValue;

            return result;
        }

        /// <summary>
        /// Opis metody: Odczytuje n - bajtów
        /// </summary>
        /// <param name="length">Wielkość bajtów do odczytu</param>
        /// <returns>Tablica odczytanych danych</returns>
        public byte[] ReadFixedBytes(int length)
        {
            // A negative or oversized length from a corrupt prefix throws before any allocation.
            // For example, with Length 10 and Position 8, a request for 3 bytes throws.
            if (length < 0 || length > this.Length - this.Position)
                throw new EndOfStreamException();

            byte[] data = new byte[length];
            int read = this.Read(data, 0, length);
            return data;
        }

        /// <summary>
        /// Opis metody: Odczytuje n - bajtów
        /// </summary>
        /// <returns>Tablica odczytanych danych</returns>
        public byte[] ReadBytes()
        {
            int length = this.ReadInteger();
            // Zero and negative prefixes both give an empty array without reading further, whereas
            // in ReadStringAsBytes a negative prefix throws.
            if (length > 0)
                return this.ReadFixedBytes(length);
            else
                return new byte[0];
        }

        public byte[] ReadImage()
        {
            byte imageMode = this.ReadByte();
            return this.ReadBytes();
        }

        private bool IsUTF8(byte[] data)
        {
            try
            {
                // The second argument makes invalid sequences throw instead of turning into
                // replacement characters, which is what lets the catch report failure.
                string decoded = new UTF8Encoding(false, true).GetString(data);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
