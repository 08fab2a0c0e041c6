namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Turns packed key material (7 significant bytes a DES key) into 8-byte DES keys.
    /// </summary>
    public class CLIQAPIKeyUtils
    {
        /// <summary>
        /// Each group of groupLength bytes (56 bits) becomes 8 bytes carrying 7 bits each, in the
        /// upper bits, the lowest (parity) bit left 0. 14 bytes in groups of 7 give 16 bytes.
        /// </summary>
        public void ExpandKey(byte[] packedKey, ref byte[] expandedKey, int expandedLength, int groupLength)
        {
            int groups = expandedLength / 8;
            for (int g = 0; g < groups; g++)
            {
                ulong bits = 0;
                for (int i = 0; i < groupLength; i++)
                {
                    bits = (bits << 8) | packedKey[g * groupLength + i];
                }
                for (int i = 0; i < 8; i++)
                {
                    int shift = 7 * (7 - i);
                    expandedKey[g * 8 + i] = (byte)(((bits >> shift) & 0x7F) << 1);
                }
            }
        }
    }
}
