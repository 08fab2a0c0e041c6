namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// The reverse of CLIQAPIKeyUtils.ExpandKey for one DES key.
    /// </summary>
    public class CLIQAPIDESKeyUtils
    {
        /// <summary>
        /// Drops the parity bit of each of the 8 key bytes and packs the remaining 56 bits into
        /// 7 bytes.
        /// </summary>
        public void PermutateDESKey(byte[] desKey, ref byte[] packedKey)
        {
            ulong bits = 0;
            for (int i = 0; i < 8; i++)
            {
                bits = (bits << 7) | (ulong)(desKey[i] >> 1);
            }
            for (int i = 0; i < 7; i++)
            {
                packedKey[i] = (byte)(bits >> (8 * (6 - i)));
            }
        }
    }
}
