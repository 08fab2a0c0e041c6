/*
 * Keeps six maximum sizes as 32-bit integers and converts them to and from a fixed 24-byte block.
 * Each value takes four bytes, in the order the byte-array constructor and GetBytes share: LOT,
 * LOAL, NAT, FAT, ATBuffer, SysLog. Besides the byte form, the type offers a field-by-field copy
 * into a new object, an in-place copy from another object and a static equality check over all six
 * values. The order matters: changing it in only one of the two byte methods breaks round trips
 * between them.
 */
using System;

namespace ElvoTor.DataModel.SubModel.CKeys
{
    public class CKeyListSizes : Utils.Base.PropertyChangedNotifier
    {
        public CKeyListSizes()
        {
            LOTMaxSize = 0;
            LOALMaxSize = 0;
            NATMaxSize = 0;
            FATMaxSize = 0;
            ATBufferMaxSize = 0;
            SysLogMaxSize = 0;
        }
        public CKeyListSizes(int lotMaxSize, int loalMaxSize, int natMaxSize, int fatMaxSize, int atBufferMaxSize, int sysLogMaxSize)
        {
            LOTMaxSize = lotMaxSize;
            LOALMaxSize = loalMaxSize;
            NATMaxSize = natMaxSize;
            FATMaxSize = fatMaxSize;
            ATBufferMaxSize = atBufferMaxSize;
            SysLogMaxSize = sysLogMaxSize;
        }
        /// <summary>
        /// Any length other than 24 returns at once and leaves all six sizes at zero, while a null
        /// array throws on the Length check. Values are read with BitConverter in the machine's
        /// byte order, so bytes 4 to 7, for example, become LOALMaxSize.
        /// </summary>
        public CKeyListSizes(byte[] listSizes)
        {
            if (listSizes.Length != 24)
                return;

            LOTMaxSize = BitConverter.ToInt32(listSizes, 0);
            LOALMaxSize = BitConverter.ToInt32(listSizes, 4);
            NATMaxSize = BitConverter.ToInt32(listSizes, 8);
            FATMaxSize = BitConverter.ToInt32(listSizes, 12);
            ATBufferMaxSize = BitConverter.ToInt32(listSizes, 16);
            SysLogMaxSize = BitConverter.ToInt32(listSizes, 20);
        }
       
        private int _LOTMaxSize;
        public int LOTMaxSize { get => _LOTMaxSize; set => _LOTMaxSize = value; }
        private int _LOALMaxSize;
        public int LOALMaxSize { get => _LOALMaxSize; set => _LOALMaxSize = value; }
        private int _NATMaxSize;
        public int NATMaxSize { get => _NATMaxSize; set => _NATMaxSize = value; }
        private int _FATMaxSize;
        public int FATMaxSize { get => _FATMaxSize; set => _FATMaxSize = value; }
        private int _ATBufferMaxSize;
        public int ATBufferMaxSize { get => _ATBufferMaxSize; set => _ATBufferMaxSize = value; }
        private int _SysLogMaxSize;
        public int SysLogMaxSize { get => _SysLogMaxSize; set => _SysLogMaxSize = value; }

        /// <summary>
        /// Builds an independent copy; since all six values are ints, later changes to either
        /// object do not affect the other.
        /// </summary>
        public CKeyListSizes CloneEntity()
        {
            return new CKeyListSizes()
            {
                LOTMaxSize = LOTMaxSize,
                LOALMaxSize = LOALMaxSize,
                NATMaxSize = NATMaxSize,
                FATMaxSize = FATMaxSize,
                ATBufferMaxSize = ATBufferMaxSize,
                SysLogMaxSize = SysLogMaxSize
            };
        }
        public void AssignEntity(CKeyListSizes cKeyListSizes)
        {
            LOTMaxSize = cKeyListSizes.LOTMaxSize;
            LOALMaxSize = cKeyListSizes.LOALMaxSize;
            NATMaxSize = cKeyListSizes.NATMaxSize;
            FATMaxSize = cKeyListSizes.FATMaxSize;
            ATBufferMaxSize = cKeyListSizes.ATBufferMaxSize;
            SysLogMaxSize = cKeyListSizes.SysLogMaxSize;
        }
        /// <summary>
        /// Returns true only when all six sizes match and stops at the first difference. Passing
        /// null for either argument throws.
        /// </summary>
        public static bool Compare(CKeyListSizes listSizes1, CKeyListSizes listSizes2)
        {
            if (listSizes1.LOTMaxSize != listSizes2.LOTMaxSize)
                return false;
            if (listSizes1.LOALMaxSize != listSizes2.LOALMaxSize)
                return false;
            if (listSizes1.NATMaxSize != listSizes2.NATMaxSize)
                return false;
            if (listSizes1.FATMaxSize != listSizes2.FATMaxSize)
                return false;
            if (listSizes1.ATBufferMaxSize != listSizes2.ATBufferMaxSize)
                return false;
            if (listSizes1.SysLogMaxSize != listSizes2.SysLogMaxSize)
                return false;

            return true;
        }
        /// <summary>
        /// Writes each value's four BitConverter bytes at an offset of 4 times its position, so
        /// SysLogMaxSize lands at bytes 20 to 23. The result is always 24 bytes long, which is the
        /// only length the byte-array constructor accepts.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] result = new byte[24];

            Array.Copy(BitConverter.GetBytes(LOTMaxSize), 0, result, 0, 4);
            Array.Copy(BitConverter.GetBytes(LOALMaxSize), 0, result, 4, 4);
            Array.Copy(BitConverter.GetBytes(NATMaxSize), 0, result, 8, 4);
            Array.Copy(BitConverter.GetBytes(FATMaxSize), 0, result, 12, 4);
            Array.Copy(BitConverter.GetBytes(ATBufferMaxSize), 0, result, 16, 4);
            Array.Copy(BitConverter.GetBytes(SysLogMaxSize), 0, result, 20, 4);

            return result;
        }
    }
}
