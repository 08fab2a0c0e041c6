/*
 * Converts cylinder and CKey list-size records to and from byte arrays of consecutive 16-bit
 * values, each written and read with BitConverter in the platform's byte order, and maps cylinder
 * sizes onto the CLIQ API write command. The GetBytes overloads return null when every size they
 * test is zero, and both readers turn null back into a default record, so such a record
 * round-trips through null. Cylinder arrays carry six maximum sizes plus two current sizes in 16
 * bytes; CKey arrays carry six maximum sizes in 12 bytes.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.DataModel.SubModel.Cylinders;
using System;

namespace ElvoTor.Utils.ListSizes
{
    public class ListSizesUtils
    {
        public ListSizesUtils() { }

        /// <summary>
        /// Offsets 0 to 10 hold the LOAK, LOUK, NAT, FAT, Reserved and SysLog maxima, and offsets
        /// 12 and 14 hold the LOAK and LOUK current sizes.
        /// </summary>
        public byte[] GetBytes(CylinderListSizes listSizes)
        {
            // The current sizes are left out of this test, so a record whose maxima are all zero
            // yields null even if its current sizes are not zero.
            if (listSizes.LOAKMaxSize == 0 && listSizes.LOUKMaxSize == 0 && listSizes.NATMaxSize == 0 && listSizes.FATMaxSize == 0 && listSizes.Reserved == 0 && listSizes.SysLogMaxSize == 0)
                return null;

            var listSizeBytes = new byte[16];

            // The cast keeps only the low 16 bits, so a size of 70000 is written as 4464 (70000 -
            // 65536).
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.LOAKMaxSize), 0, listSizeBytes, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.LOUKMaxSize), 0, listSizeBytes, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.NATMaxSize), 0, listSizeBytes, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.FATMaxSize), 0, listSizeBytes, 6, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.Reserved), 0, listSizeBytes, 8, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.SysLogMaxSize), 0, listSizeBytes, 10, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.LOAKCurrentSize), 0, listSizeBytes, 12, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.LOUKCurrentSize), 0, listSizeBytes, 14, 2);

            return listSizeBytes;
        }

        /// <summary>
        /// Uses the same 12-byte layout as the CKey overload, for callers holding six plain ints;
        /// the nested test returns null only when all six are zero.
        /// </summary>
        public byte[] GetBytes(int listSize1, int listSize2, int listSize3, int listSize4, int listSize5, int listSize6)
        {
            if (listSize1 == 0)
            {
                if (listSize2 == 0 && listSize3 == 0 && listSize4 == 0 && listSize5 == 0 && listSize6 == 0)
                    return null;
            }

            var listSizeBytes = new byte[12];

            Array.Copy(BitConverter.GetBytes((ushort)listSize1), 0, listSizeBytes, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSize2), 0, listSizeBytes, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSize3), 0, listSizeBytes, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSize4), 0, listSizeBytes, 6, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSize5), 0, listSizeBytes, 8, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSize6), 0, listSizeBytes, 10, 2);

            return listSizeBytes;
        }

        /// <summary>
        /// A null array gives a default record. Otherwise at least 12 bytes are needed. The current
        /// sizes are read only from longer arrays, such as the 16-byte form from GetBytes, and keep
        /// their defaults for a 12-byte array.
        /// </summary>
        public CylinderListSizes GetCylinderListSizes(byte[] listSizesBytes)
        {
            var listSizes = new CylinderListSizes();

            if (listSizesBytes != null)
            {
                listSizes.LOAKMaxSize = BitConverter.ToUInt16(listSizesBytes, 0);
                listSizes.LOUKMaxSize = BitConverter.ToUInt16(listSizesBytes, 2);
                listSizes.NATMaxSize = BitConverter.ToUInt16(listSizesBytes, 4);
                listSizes.FATMaxSize = BitConverter.ToUInt16(listSizesBytes, 6);
                listSizes.Reserved = BitConverter.ToUInt16(listSizesBytes, 8);
                listSizes.SysLogMaxSize = BitConverter.ToUInt16(listSizesBytes, 10);

                if (listSizesBytes.Length > 12)
                {
                    listSizes.LOAKCurrentSize = BitConverter.ToUInt16(listSizesBytes, 12);
                    listSizes.LOUKCurrentSize = BitConverter.ToUInt16(listSizesBytes, 14);
                }
            }

            return listSizes;
        }

        /// <summary>
        /// Copies every field except Reserved, narrowing each to ushort with the same low-16-bit
        /// truncation as GetBytes.
        /// </summary>
        public CLIQAPIWriteCylinderListSizes CylinderListSizesToCLIQAPIWriteCylinderListSizes(CylinderListSizes cylinderListSizes)
        {
            return new CLIQAPIWriteCylinderListSizes
            {
                LOAKMaxSize = (ushort)cylinderListSizes.LOAKMaxSize,
                LOUKMaxSize = (ushort)cylinderListSizes.LOUKMaxSize,
                NATMaxSize = (ushort)cylinderListSizes.NATMaxSize,
                FATMaxSize = (ushort)cylinderListSizes.FATMaxSize,
                SysLogMaxSize = (ushort)cylinderListSizes.SysLogMaxSize,
                LOAKCurrentSize = (ushort)cylinderListSizes.LOAKCurrentSize,
                LOUKCurrentSize = (ushort)cylinderListSizes.LOUKCurrentSize
            };
        }

        /// <summary>
        /// Reads the six maxima at offsets 0 to 10 in the order GetBytes(CKeyListSizes) writes
        /// them; a null array gives a default record, and any bytes past 12 are ignored.
        /// </summary>
        public CKeyListSizes GetCKeyListSizes(byte[] listSizesBytes)
        {
            var listSizes = new CKeyListSizes();

            if (listSizesBytes != null)
            {
                listSizes.LOTMaxSize = BitConverter.ToUInt16(listSizesBytes, 0);
                listSizes.LOALMaxSize = BitConverter.ToUInt16(listSizesBytes, 2);
                listSizes.NATMaxSize = BitConverter.ToUInt16(listSizesBytes, 4);
                listSizes.FATMaxSize = BitConverter.ToUInt16(listSizesBytes, 6);
                listSizes.ATBufferMaxSize = BitConverter.ToUInt16(listSizesBytes, 8);
                listSizes.SysLogMaxSize = BitConverter.ToUInt16(listSizesBytes, 10);
            }

            return listSizes;
        }

        /// <summary>
        /// Returns null when all six maxima are zero, which matches the null handling of
        /// GetCKeyListSizes; otherwise each value is truncated to 16 bits.
        /// </summary>
        public byte[] GetBytes(CKeyListSizes listSizes)
        {
            if (listSizes.LOTMaxSize == 0 && listSizes.LOALMaxSize == 0 && listSizes.NATMaxSize == 0 && listSizes.FATMaxSize == 0 && listSizes.ATBufferMaxSize == 0 && listSizes.SysLogMaxSize == 0)
                return null;

            var listSizeBytes = new byte[12];

            Array.Copy(BitConverter.GetBytes((ushort)listSizes.LOTMaxSize), 0, listSizeBytes, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.LOALMaxSize), 0, listSizeBytes, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.NATMaxSize), 0, listSizeBytes, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.FATMaxSize), 0, listSizeBytes, 6, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.ATBufferMaxSize), 0, listSizeBytes, 8, 2);
            Array.Copy(BitConverter.GetBytes((ushort)listSizes.SysLogMaxSize), 0, listSizeBytes, 10, 2);

            return listSizeBytes;
        }
    }
}
