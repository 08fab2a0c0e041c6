using System;
using System.Linq;
using System.Text;

namespace ElvoTor.Utils.Hexadecimal
{
    /// <summary>
    /// Hex text uses two uppercase digits per byte with no separators, for example {0x0A, 0xFF}
    /// becomes "0AFF".
    /// </summary>
    public class HexadecimalUtils
    {
        /// <summary>
        /// Obtains a string representation of a byte array in it's hexadecimal format
        /// </summary>
        /// <param name="data">The byte array data</param>
        /// <returns>The hexadecimal string</returns>
        public string ByteArrayToHexadecimal(byte[] data)
        {
            var builder = new StringBuilder(data.Length * 2);
            foreach (var bytedata in data)
               builder.AppendFormat("{0:X2}", bytedata);
            return builder.ToString();
        }

        /// <summary>
        /// Converts an hexadecimal string to it's byte array representation
        /// </summary>
        /// <param name="data">The hexadecimal string</param>
        /// <returns>A byte array</returns>
        public byte[] HexadecimalToByteArray(string data)
        {
            // Reads one byte from each even offset. With an odd-length string, the last Substring
            // call throws because only one character is left. Both cases of hex letters are
            // accepted.
            return Enumerable.Range(0, data.Length)
                 .Where(x => x % 2 == 0)
                 .Select(x => Convert.ToByte(data.Substring(x, 2), 16))
                 .ToArray();
        }
    }
}
