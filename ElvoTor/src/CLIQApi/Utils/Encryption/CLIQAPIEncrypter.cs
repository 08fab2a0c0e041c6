using ElvoTor.CLIQApi.Types;
using System;
using System.Security.Cryptography;

namespace ElvoTor.CLIQApi.Utils.Encryption
{
    /// <summary>
    /// Block cipher over DES, TripleDES or AES in ECB or CBC mode. Data is not padded beyond a
    /// zero fill of the last block, and decryption removes nothing. The initial vector starts
    /// at zero.
    /// </summary>
    public class CLIQAPIEncrypter
    {
        private readonly SymmetricAlgorithm algorithm;

        public CLIQAPIEncrypter(CLIQAPIEncryptionMethod method, CLIQAPIEncryptionMode mode, byte[] key)
        {
            switch (method)
            {
                case CLIQAPIEncryptionMethod.AES:
                    algorithm = Aes.Create();
                    break;
                case CLIQAPIEncryptionMethod.TripleDES:
                    algorithm = TripleDES.Create();
                    break;
                default:
                    algorithm = DES.Create();
                    break;
            }

            algorithm.Padding = PaddingMode.Zeros;
            algorithm.Key = key;
            algorithm.IV = new byte[algorithm.BlockSize / 8];
            SetMode(mode);
        }

        public void SetMode(CLIQAPIEncryptionMode mode)
        {
            algorithm.Mode = mode == CLIQAPIEncryptionMode.CBC ? CipherMode.CBC : CipherMode.ECB;
        }

        /// <summary>
        /// Takes the first block-size bytes of the given vector.
        /// </summary>
        public void SetInitialVector(byte[] initialVector)
        {
            byte[] iv = new byte[algorithm.BlockSize / 8];
            Array.Copy(initialVector, iv, Math.Min(iv.Length, initialVector.Length));
            algorithm.IV = iv;
        }

        public byte[] Encrypt(byte[] data)
        {
            using (ICryptoTransform transform = algorithm.CreateEncryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            using (ICryptoTransform transform = algorithm.CreateDecryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
