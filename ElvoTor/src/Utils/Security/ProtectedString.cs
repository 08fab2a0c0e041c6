/*
 * Wraps a mutable SecureString holding text that can be set, edited one character at a time, and
 * read back as a plain string. SetData clears the old contents before appending, so it replaces
 * the text rather than extending it.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;

namespace ElvoTor.Utils.Security
{
    public class ProtectedString
    {
        private SecureString protectedString;

        public ProtectedString()
        {
            this.protectedString = new SecureString();
        }
        public ProtectedString(string data)
        {
            this.protectedString = new SecureString();
            this.SetData(data);
        }
             
        public static ProtectedString FromSecureString(SecureString secureData)
        {
            // NetworkCredential turns the SecureString into plain text, which is then copied into
            // a new SecureString.
            return new ProtectedString(new NetworkCredential(string.Empty, secureData).Password);
        }
        public void SetData(string data)
        {
            this.Clear();

            // If data is null, this line throws NullReferenceException, after the old contents
            // have already been cleared.
            for (int i = 1, length = data.Length; i <= length; i++)
            {
                this.protectedString.AppendChar(data[i - 1]);
            }
        }
        public string GetData()
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                // Each call returns a new managed string. The unmanaged copy is zeroed and freed
                // in the finally block.
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(this.protectedString);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
        public void InsertChar(char character, int position)
        {
            // Position may range from 0 to Length. Any other value makes SecureString throw
            // ArgumentOutOfRangeException.
            this.protectedString.InsertAt(position, character);
        }
        public void Remove(int position)
        {
            this.protectedString.RemoveAt(position);
        }
        public void Clear()
        {
            this.protectedString.Clear();
        }

        public int Length
        {
            get
            {

                return this.protectedString.Length;
            }
        }



        public void AppendChar(char character)
        {
            this.protectedString.AppendChar(character);
        }
    }
}
