/*
 * Holds maximum sizes for several cylinder lists, a reserved value and some current sizes, all as
 * 32-bit integers. Instances are built empty, from explicit values, or from a byte block read in
 * fixed 4-byte slots. GetBytes writes the same slot layout back out, so its 32-byte result
 * rebuilds the same max sizes and LOAK/LOUK current sizes when passed back to the byte
 * constructor. CloneEntity and AssignEntity copy the same set of fields between instances. Compare
 * checks only the max sizes and Reserved, and HasCompleteLists reports whether any of the NAT, FAT
 * or SysLog max sizes is set.
 */
using System;
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.SubModel.Cylinders
{
    public class CylinderListSizes : PropertyChangedNotifier
    {
        #region Declarations

        #endregion

        #region Constructors

        /// <summary>
        /// Sets each max size and Reserved to zero explicitly; the current sizes also stay at their
        /// default of zero.
        /// </summary>
        public CylinderListSizes()
        {
            LOAKMaxSize = 0;
            LOUKMaxSize = 0;
            NATMaxSize = 0;
            FATMaxSize = 0;
            Reserved = 0;
            SysLogMaxSize = 0;
        }

        /// <summary>
        /// Takes the values in the same order as the byte layout at offsets 0 to 20; every current
        /// size is left at zero.
        /// </summary>
        public CylinderListSizes(int loakMaxSize, int loukMaxSize, int natMaxSize, int fatMaxSize, int reserved, int sysLogMaxSize)
        {
            LOAKMaxSize = loakMaxSize;
            LOUKMaxSize = loukMaxSize;
            NATMaxSize = natMaxSize;
            FATMaxSize = fatMaxSize;
            Reserved = reserved;
            SysLogMaxSize = sysLogMaxSize;
        }

        public CylinderListSizes(byte[] listSizes)
        {
            // Arrays shorter than 24 bytes return early, leaving every property at zero instead of
            // throwing; a null array throws on the Length access.
            if (listSizes.Length < 24)
                return;

            // Each value is read with BitConverter, so bytes are interpreted in the host's byte
            // order, which is the same order GetBytes writes.
            LOAKMaxSize = BitConverter.ToInt32(listSizes, 0);
            LOUKMaxSize = BitConverter.ToInt32(listSizes, 4);
            NATMaxSize = BitConverter.ToInt32(listSizes, 8);
            FATMaxSize = BitConverter.ToInt32(listSizes, 12);
            Reserved = BitConverter.ToInt32(listSizes, 16);
            SysLogMaxSize = BitConverter.ToInt32(listSizes, 20);
            // Only arrays longer than 24 bytes carry the LOAK and LOUK current sizes, at offsets
            // 24 and 28; a 24-byte array leaves both at zero.
            if (listSizes.Length > 24)
            {
                LOAKCurrentSize = BitConverter.ToInt32(listSizes, 24);
                LOUKCurrentSize = BitConverter.ToInt32(listSizes, 28);
            }
        }

        #endregion

        #region Properties

        private int _loakMaxSize;
        public int LOAKMaxSize
        {
            get { return _loakMaxSize; }
            set { _loakMaxSize = value; }
        }

        private int _loukMaxSize;
        public int LOUKMaxSize
        {
            get { return _loukMaxSize; }
            set { _loukMaxSize = value; }
        }

        private int _natMaxSize;
        public int NATMaxSize
        {
            get { return _natMaxSize; }
            set { _natMaxSize = value; }
        }

        private int _fatMaxSize;
        public int FATMaxSize
        {
            get { return _fatMaxSize; }
            set { _fatMaxSize = value; }
        }

        private int _reserved;
        public int Reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }

        private int _loakCurrentSize;
        public int LOAKCurrentSize
        {
            get { return _loakCurrentSize; }
            set { _loakCurrentSize = value; }
        }

        private int _loukCurrentSize;
        public int LOUKCurrentSize
        {
            get { return _loukCurrentSize; }
            set { _loukCurrentSize = value; }
        }

        private int _natCurrentSize;
        public int NATCurrentSize
        {
            get { return _natCurrentSize; }
            set { _natCurrentSize = value; }
        }

        private int _fatCurrentSize;
        public int FATCurrentSize
        {
            get { return _fatCurrentSize; }
            set { _fatCurrentSize = value; }
        }

        private int _sysLogMaxSize;
        public int SysLogMaxSize
        {
            get { return _sysLogMaxSize; }
            set { _sysLogMaxSize = value; }
        }

        private int _sysLogCurrentSize;
        public int SysLogCurrentSize
        {
            get { return _sysLogCurrentSize; }
            set { _sysLogCurrentSize = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Copies the five max sizes, Reserved, and the LOAK and LOUK current sizes into a new
        /// instance; the NAT, FAT and SysLog current sizes on the copy stay zero.
        /// </summary>
        public CylinderListSizes CloneEntity()
        {

            var cylinderListSizes = new CylinderListSizes
                {
                    LOAKMaxSize = LOAKMaxSize,
                    LOUKMaxSize = LOUKMaxSize,
                    NATMaxSize = NATMaxSize,
                    FATMaxSize = FATMaxSize,
                    Reserved = Reserved,
                    SysLogMaxSize = SysLogMaxSize,
                    LOAKCurrentSize = LOAKCurrentSize,
                    LOUKCurrentSize = LOUKCurrentSize
                };
            return cylinderListSizes;
        }

        /// <summary>
        /// Overwrites this instance with the same eight fields CloneEntity copies; the NAT, FAT and
        /// SysLog current sizes here keep their previous values. A null argument throws.
        /// </summary>
        public void AssignEntity(CylinderListSizes cylinderListSizes)
        {
            LOAKMaxSize = cylinderListSizes.LOAKMaxSize;
            LOUKMaxSize = cylinderListSizes.LOUKMaxSize;
            NATMaxSize = cylinderListSizes.NATMaxSize;
            FATMaxSize = cylinderListSizes.FATMaxSize;
            Reserved = cylinderListSizes.Reserved;
            SysLogMaxSize = cylinderListSizes.SysLogMaxSize;
            LOAKCurrentSize = cylinderListSizes.LOAKCurrentSize;
            LOUKCurrentSize = cylinderListSizes.LOUKCurrentSize;
        }

        /// <summary>
        /// Returns true only when the five max sizes and Reserved all match. Current sizes are not
        /// compared, so two objects that differ only in LOAKCurrentSize compare equal. A null
        /// argument throws.
        /// </summary>
        public static bool Compare(CylinderListSizes listSizes1, CylinderListSizes listSizes2)
        {
            if (listSizes1.LOAKMaxSize != listSizes2.LOAKMaxSize)
                return false;
            if (listSizes1.LOUKMaxSize != listSizes2.LOUKMaxSize)
                return false;
            if (listSizes1.NATMaxSize != listSizes2.NATMaxSize)
                return false;
            if (listSizes1.FATMaxSize != listSizes2.FATMaxSize)
                return false;
            if (listSizes1.Reserved != listSizes2.Reserved)
                return false;
            if (listSizes1.SysLogMaxSize != listSizes2.SysLogMaxSize)
                return false;
            return true;
        }

        public byte[] GetBytes()
        {
            // Eight ints at 4-byte steps fill exactly 32 bytes. Offsets 0 to 20 match the byte
            // constructor's first six reads, and offsets 24 and 28 hold the LOAK and LOUK current
            // sizes.
            var retArray = new byte[32];
            Array.Copy(BitConverter.GetBytes(LOAKMaxSize), 0, retArray, 0, 4);
            Array.Copy(BitConverter.GetBytes(LOUKMaxSize), 0, retArray, 4, 4);
            Array.Copy(BitConverter.GetBytes(NATMaxSize), 0, retArray, 8, 4);
            Array.Copy(BitConverter.GetBytes(FATMaxSize), 0, retArray, 12, 4);
            Array.Copy(BitConverter.GetBytes(Reserved), 0, retArray, 16, 4);
            Array.Copy(BitConverter.GetBytes(SysLogMaxSize), 0, retArray, 20, 4);
            Array.Copy(BitConverter.GetBytes(LOAKCurrentSize), 0, retArray, 24, 4);
            Array.Copy(BitConverter.GetBytes(LOUKCurrentSize), 0, retArray, 28, 4);
            return retArray;
        }

        public bool HasCompleteLists()
        {
            // True if any one of these three max sizes is nonzero: NAT 0, FAT 0 and SysLog 5 gives
            // true. LOAK, LOUK and Reserved are ignored, so an instance with only LOAKMaxSize set
            // still gives false.
            if ((NATMaxSize != 0) || (FATMaxSize != 0) || (SysLogMaxSize != 0))
                return true;

            return false;
        }

        #endregion

    }
}
