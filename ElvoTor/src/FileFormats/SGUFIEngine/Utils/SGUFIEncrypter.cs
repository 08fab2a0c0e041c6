/*
 * Decrypts byte arrays with single DES in ECB mode using zero padding. The key comes from a
 * ProtectedBytes object. Each Decrypt call builds a new decryptor from the provider that the
 * constructor configures once.
 */
using System;
using System.Security.Cryptography;
using ElvoTor.Utils.IO;
using ElvoTor.Utils.Security;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public class SGUFIEncrypter : IDisposable
    {
        private DESCryptoServiceProvider DESProvider;

        public SGUFIEncrypter()
        {
            this.DESProvider = new DESCryptoServiceProvider();
            this.DESProvider.KeySize = 64;
            this.DESProvider.BlockSize = 64;
            // With zero padding, decryption leaves any trailing zero bytes in the output.
            this.DESProvider.Padding = PaddingMode.Zeros;
            this.DESProvider.Mode = CipherMode.ECB;
        }

        public void Dispose()
        {
        }

        public byte[] Decrypt(byte[] dataToDecrypt, ProtectedBytes key)
        {
            System.IO.MemoryStream CryptoMS = new System.IO.MemoryStream();
            // ECB ignores the IV, so the eight zero bytes only fill CreateDecryptor's IV argument;
            // the key must be eight bytes.
            System.Security.Cryptography.CryptoStream CS = new System.Security.Cryptography.CryptoStream(CryptoMS, this.DESProvider.CreateDecryptor(key.GetData(), new byte[8]), System.Security.Cryptography.CryptoStreamMode.Write);

            CS.Write(dataToDecrypt, 0, dataToDecrypt.Length);

            byte[] result = CryptoMS.ToArray();

            CS.Close();
            CryptoMS.Close();
            
            return result;
        }
    }
}
