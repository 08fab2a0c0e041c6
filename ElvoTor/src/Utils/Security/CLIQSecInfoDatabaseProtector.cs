/*
 * Turns a hexadecimal string into a compressed, encrypted byte array and back. Protect parses the
 * hex text to bytes, compresses them with ZipCompression, then encrypts them with AES in CBC mode
 * through CLIQAPIEncrypter. UnProtect runs the same three steps in reverse order: it decrypts,
 * uncompresses, then formats the bytes as hex. Because both methods use the same key and mirror
 * each other's order, the output of Protect passed to UnProtect gives back the original bytes.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.Compression;
using ElvoTor.Utils.Hexadecimal;

namespace ElvoTor.Utils.Security
{
    public class CLIQSecInfoDatabaseProtector
    {
        public byte[] Protect(string data)
        {
            HexadecimalUtils hexUtils = new HexadecimalUtils();

            byte[] dataInBytes = hexUtils.HexadecimalToByteArray(data);
            ZipCompression compressor = new ZipCompression();

            byte[] dataCompressed = compressor.Compress(dataInBytes, false);

            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, FixedPrivateKey.GetData());

            return encrypter.Encrypt(dataCompressed);
        }

        public string UnProtect(byte[] data)
        {
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, FixedPrivateKey.GetData());
            byte[] encrypted = encrypter.Decrypt(data);
            ZipCompression uncompressor = new ZipCompression();
            byte[] uncompressed = uncompressor.Uncompress(encrypted);
            HexadecimalUtils hexUtils = new HexadecimalUtils();

            return hexUtils.ByteArrayToHexadecimal(uncompressed);
        }

        /// <summary>
        /// A new ProtectedBytes is built on every read, so each call gets its own copy of the same
        /// key bytes.
        /// </summary>
        private ProtectedBytes FixedPrivateKey
        {
            get
            {
                return new ProtectedBytes(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
        }
    }
}
