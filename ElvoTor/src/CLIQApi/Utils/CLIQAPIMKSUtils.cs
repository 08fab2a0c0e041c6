using ElvoTor.CLIQApi.Types;
using System.Text;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// The MKS (master key system number) travels as 15 bytes, one character a byte.
    /// </summary>
    public class CLIQAPIMKSUtils
    {
        public const int MKSLength = 15;

        public string GetNullMKS(CLIQAPIAACompany aaCompany)
        {
            return new string('\0', MKSLength);
        }

        /// <summary>
        /// Pads a shorter MKS with zero bytes to its full length.
        /// </summary>
        public string CompleteMKS(string mks, CLIQAPIAACompany aaCompany)
        {
            return (mks ?? "").PadRight(MKSLength, '\0');
        }

        public string BytesToMKS(byte[] data)
        {
            return BytesToMKS(data, 0, data.Length, CLIQAPIAACompany.Generic);
        }

        public string BytesToMKS(byte[] data, int start, int length, CLIQAPIAACompany aaCompany)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < start + length; i++)
            {
                sb.Append((char)data[i]);
            }
            return sb.ToString().TrimEnd('\0');
        }

        /// <summary>
        /// Files hold the MKS as hexadecimal text, two digits a character.
        /// </summary>
        public string HexStringMKSToStringMKS(string hexMKS)
        {
            byte[] data = new byte[hexMKS.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = System.Convert.ToByte(hexMKS.Substring(i * 2, 2), 16);
            }
            return BytesToMKS(data);
        }
    }
}
