using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Utils.Encryption
{
    /// <summary>
    /// CBC-MACs over frames and export files: the last cipher block of the zero-padded data,
    /// starting from a zero vector.
    /// </summary>
    public class CLIQAPIMACUtils
    {
        public byte[] CalculateMACDES(byte[] data, ProtectedBytes key)
        {
            return CalculateMAC(new CLIQAPIUtils().CreateDESEncrypter(key.GetData(), CLIQAPIEncryptionMode.CBC), data, 8, 8);
        }

        public byte[] CalculateMACAES(byte[] data, ProtectedBytes key)
        {
            return CalculateMAC(new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key.GetData()), data, 16, 8);
        }

        public byte[] CalculateMACImportExportDES(byte[] data, ProtectedBytes key, int macLength)
        {
            return CalculateMAC(new CLIQAPIUtils().CreateDESEncrypter(key.GetData(), CLIQAPIEncryptionMode.CBC), data, 8, macLength);
        }

        public byte[] CalculateMACImportExportAES(byte[] data, ProtectedBytes key, int macLength)
        {
            return CalculateMAC(new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key.GetData()), data, 16, macLength);
        }

        /// <summary>
        /// True when the received MAC equals the start of the calculated one.
        /// </summary>
        public bool ValidateMAC(byte[] mac, byte[] calculatedMAC)
        {
            if (mac == null || calculatedMAC == null || mac.Length > calculatedMAC.Length)
            {
                return false;
            }
            for (int i = 0; i < mac.Length; i++)
            {
                if (mac[i] != calculatedMAC[i])
                {
                    return false;
                }
            }
            return true;
        }

        private byte[] CalculateMAC(CLIQAPIEncrypter encrypter, byte[] data, int blockLength, int macLength)
        {
            byte[] encrypted = encrypter.Encrypt(data.Length == 0 ? new byte[1] : data);
            byte[] mac = new byte[macLength];
            Array.Copy(encrypted, encrypted.Length - blockLength, mac, 0, Math.Min(macLength, blockLength));
            return mac;
        }
    }
}
