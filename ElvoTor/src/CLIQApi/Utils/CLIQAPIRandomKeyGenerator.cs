using System.Security.Cryptography;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Random keys, initial vectors and session keys.
    /// </summary>
    public class CLIQAPIRandomKeyGenerator
    {
        public byte[] GenerateRandomKey(int length)
        {
            byte[] key = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(key);
            }
            return key;
        }
    }
}
