/*
 * Keeps a byte array inside a read-only SecureString, one char per byte, and rebuilds the bytes on
 * demand. The constructor maps each byte 0-255 to the char with the same code, and GetData maps
 * each char back, so the round trip returns the original bytes. Each GetData call returns a new
 * array, which the caller owns.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace ElvoTor.Utils.Security
{
    public class ProtectedBytes
    {
        private SecureString protectedString = new SecureString();

        public ProtectedBytes(byte[] data)
        {
            foreach (byte character in data)
            {
                protectedString.AppendChar(Convert.ToChar(character));
            }
            protectedString.MakeReadOnly();
        }

        public byte[] GetData()
        {
            string dataInString = this.unsecureGetData();
            byte[] result = new byte[dataInString.Length];
            for (int i=0; i<dataInString.Length; i++)
            {
                result[i] = Convert.ToByte(dataInString[i]);
            }

            dataInString = null;

            return result;
        }
        private string unsecureGetData()
        {
            string result = null;
            int length = protectedString.Length;

            IntPtr bstr = IntPtr.Zero;
            char[] chars = new char[length];

            try
            {
                bstr = Marshal.SecureStringToBSTR(protectedString);
                Marshal.Copy(bstr, chars, 0, length);
                result = string.Join("", chars);
            }
            finally
            {
                if (bstr != IntPtr.Zero)
                {
                    // The BSTR copy is zeroed before it is freed, and this happens even when the
                    // copy step throws.
                    Marshal.ZeroFreeBSTR(bstr);
                }
            }

            return result;
        }
    }
}
