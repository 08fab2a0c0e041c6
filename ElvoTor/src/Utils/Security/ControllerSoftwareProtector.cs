/*
 * Encrypts and decrypts byte arrays with AES-128 in CBC mode, for data exchanged with a controller
 * and for a software controller layer. Each public method first loads the key and vector fields
 * through two Fixed* helpers and then runs the shared cipher routine. These fields are therefore
 * instance state that is rewritten on every call, and they must be set before EncryptAES128 or
 * UnencryptAES128 runs. The controller keys are cut from certificate thumbprint text read from
 * ProgramContext. Cipher failures come back as null rather than as an exception.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Context;
using ElvoTor.Utils.Arrays;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ElvoTor.Utils.Security
{
    public class ControllerSoftwareProtector
    {
        private ProtectedBytes key;
        private ProtectedBytes vector;

        public ControllerSoftwareProtector()
        {

        }
        public byte[] ProtectForSendingToController(byte[] data)
        {
            this.FixedPrivateKeyForControllerToCLM();
            this.FixedVectorForControllerToCLM();

            return this.EncryptAES128(data);
        }

        public byte[] UnprotectForReceivingFromController(byte[] data)
        {
            this.FixedPrivateKeyForCLMToController();
            this.FixedVectorForControllerToCLM();

            return this.UnencryptAES128(data);
        }

        public byte[] UnprotectGeneralSoftwareControllerLayer(byte[] data)
        {
            this.FixedPrivateKeyForSoftwareControllers();
            this.FixedVectorForSoftwareControllers();

            return this.UnencryptAES128(data);
        }

        private byte[] EncryptAES128(byte[] data)
        {
            RijndaelManaged AES = new RijndaelManaged();
            AES.KeySize = 128;
            AES.Padding = PaddingMode.None;


            // Input that is not a whole number of 16-byte blocks is padded with zero bytes, so 20
            // bytes encrypt to 32. Input that is already aligned, such as 32 bytes, is encrypted
            // as it is, with no extra block.
            if (data.Length % 16 != 0)
                AES.Padding = PaddingMode.Zeros;

            AES.Mode = CipherMode.CBC;

            try
            {
                byte[] result, vector;

                if (this.vector != null)
                {
                    vector = this.vector.GetData();
                }
                else
                {
                    vector = new byte[16];
                }

                var cipher = AES.CreateEncryptor(this.key.GetData(), vector);
                AES.IV = vector;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, cipher, CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    result = ms.ToArray();
                }

                if (this.vector != null)
                {
                    this.vector = new ProtectedBytes(AES.IV);
                }              

                return result;
            }
            catch
            {
                // Any exception raised while building the cipher or writing the stream is
                // swallowed here and reported to the caller as null.
                return null;
            }
        }
        private byte[] UnencryptAES128(byte[] data)
        {
            
            RijndaelManaged AES = new RijndaelManaged();
            AES.KeySize = 128;
            AES.Mode = CipherMode.CBC;

            try
            {
                byte[] result, vector;

                if (this.vector != null)
                {
                    vector = this.vector.GetData();
                }
                else
                {
                    vector = new byte[16];
                }

                // Decryption removes no padding, so the output is exactly as long as the input,
                // and any zero bytes added during encryption remain at the end.
                AES.Padding = PaddingMode.None;

                using (MemoryTributary ms = new MemoryTributary())
                {
                    using (CryptoStream cs = new CryptoStream(ms, AES.CreateDecryptor(this.key.GetData(), vector), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                        // Closing the CryptoStream flushes the final block into ms before ToArray
                        // reads it.
                        cs.Close();
                    }
                    result = ms.ToArray();
                }
                return result;
            }
            catch
            {
                return null;
            }

        }

        private void FixedPrivateKeyForControllerToCLM()
        {
            string keyData = ProgramContext.Current.Remote.ControllerCertificateThumbprint;
            // The thumbprint must be at least 40 characters long, or Substring throws. This runs
            // outside the cipher's try block, so that exception reaches the caller. Characters
            // 32-39 followed by characters 0-7 give 16 ASCII bytes, which form the 128-bit key.
            keyData = keyData.Substring(32, 8) + keyData.Substring(0, 8);

            this.key = new ProtectedBytes(Encoding.ASCII.GetBytes(keyData));
        }
        private void FixedPrivateKeyForCLMToController()
        {
            string keyData = ProgramContext.Current.Remote.CLMCertificateThumbprint;
            // Takes characters 8-15 and then 20-27 of the CLM thumbprint, so the thumbprint needs
            // at least 28 characters. The resulting 16 ASCII bytes form the key.
            keyData = keyData.Substring(8, 8) + keyData.Substring(20, 8);

            this.key = new ProtectedBytes(Encoding.ASCII.GetBytes(keyData));
        }
        private void FixedVectorForControllerToCLM()
        {
            this.vector = new ProtectedBytes(new byte[] { 0x61, 0x1C, 0x13, 0x38, 0x06, 0x01, 0x75, 0x48, 0x3E, 0x35, 0xC3, 0x5E, 0xEA, 0xBE, 0xFE, 0x6F });
        }

        private void FixedPrivateKeyForSoftwareControllers()
        {
            this.key = new ProtectedBytes(Encoding.UTF8.GetBytes("vCRXXwPRrKkN65sQ4xPC"));
        }

        private void FixedVectorForSoftwareControllers()
        {
            this.vector = new ProtectedBytes(Encoding.UTF8.GetBytes("XPm9RLqbUbyMrpDH2buu"));
        }

    }
}
