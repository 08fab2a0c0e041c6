using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Byte order and DES helpers for the device frames. The devices take an 8-byte DES key or a
    /// 16-byte (or 14-byte packed) two-key TripleDES key, in ECB mode.
    /// </summary>
    public class CLIQAPIUtils
    {
        public byte[] ReverseBytes(byte[] data)
        {
            byte[] reversed = (byte[])data.Clone();
            Array.Reverse(reversed);
            return reversed;
        }

        /// <summary>
        /// Reverses the byte order inside each block of blockSize bytes, over the first length
        /// bytes; a shorter last block is reversed on its own.
        /// </summary>
        public byte[] CLIQReverseBytesInBlocks(byte[] data, int length, int blockSize)
        {
            byte[] result = new byte[length];
            for (int start = 0; start < length; start += blockSize)
            {
                int size = Math.Min(blockSize, length - start);
                for (int i = 0; i < size; i++)
                {
                    result[start + i] = data[start + size - 1 - i];
                }
            }
            return result;
        }

        public byte[] BRISANIAReverseBytesInBlocks(byte[] data, int length, int blockSize)
        {
            return CLIQReverseBytesInBlocks(data, length, blockSize);
        }

        public byte[] EncryptBRISANIA(byte[] key, byte[] data)
        {
            return CreateDESEncrypter(key, CLIQAPIEncryptionMode.ECB).Encrypt(data);
        }

        public byte[] DecryptCLIQ(byte[] key, byte[] data)
        {
            return CreateDESEncrypter(key, CLIQAPIEncryptionMode.ECB).Decrypt(data);
        }

        /// <summary>
        /// The remote audit trail is decrypted with the same cipher as the other replies.
        /// </summary>
        public byte[] DecryptCLIQForRemoteAuditTrail(byte[] key, byte[] data)
        {
            return DecryptCLIQ(key, data);
        }

        /// <summary>
        /// A short SID is the first 8 bytes of the SID.
        /// </summary>
        public ProtectedBytes MakeSIDShortSID(ProtectedBytes sid)
        {
            byte[] data = sid.GetData();
            byte[] shortSID = new byte[Math.Min(8, data.Length)];
            Array.Copy(data, shortSID, shortSID.Length);
            return new ProtectedBytes(shortSID);
        }

        internal CLIQAPIEncrypter CreateDESEncrypter(byte[] key, CLIQAPIEncryptionMode mode)
        {
            if (key.Length == 14)
            {
                byte[] expanded = new byte[16];
                new CLIQAPIKeyUtils().ExpandKey(key, ref expanded, 16, 7);
                key = expanded;
            }
            CLIQAPIEncryptionMethod method = key.Length == 8 ? CLIQAPIEncryptionMethod.DES : CLIQAPIEncryptionMethod.TripleDES;
            return new CLIQAPIEncrypter(method, mode, key);
        }
    }
}
