/*
 * Holds the maximum and current sizes of six lists (LOT, LOAL, NAT, FAT, schedule and system log)
 * as unsigned 16-bit counts. Each pair is set independently, with no check that the current size
 * stays within the maximum.
 */
using System;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// CLIQ API Read Key List Sizes class definition
    /// </summary>
    public class CLIQAPIReadKeyListSizes
    {
        #region Private Attributes

        /// <summary>
        /// Every field is UInt16, so each size lies between 0 and 65535, and a value assigned from
        /// a larger integer type needs an explicit cast.
        /// </summary>
        private UInt16 m_iLOTMaxSize;
        private UInt16 m_iLOALMaxSize;
        private UInt16 m_iLOALCurrentSize;
        private UInt16 m_iNATMaxSize;
        private UInt16 m_iNATCurrentSize;
        private UInt16 m_iFATMaxSize;
        /// <summary>
        /// Declared out of pair order; since the properties are reached by name, field order has no
        /// effect.
        /// </summary>
        private UInt16 m_iLOTCurrentSize;
        private UInt16 m_iFATCurrentSize;
        private UInt16 m_iScheduleMaxSize;
        private UInt16 m_iScheduleCurrentSize;
        private UInt16 m_iSysLogMaxSize;
        private UInt16 m_iSysLogCurrentSize;

        #endregion

        #region Constructors

        /// <summary>
        /// All twelve sizes start at zero until their setters are called.
        /// </summary>
        public CLIQAPIReadKeyListSizes()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// A caller working out remaining room subtracts current from maximum: with LOTMaxSize 100
        /// and LOTCurrentSize 40 that gives 60. Because UInt16 operands are promoted to int, a
        /// current size of 120 gives -20 instead of wrapping.
        /// </summary>
        public UInt16 LOTMaxSize
        {
            get
            {
                return m_iLOTMaxSize;
            }

            set
            {
                m_iLOTMaxSize = value;
            }
        }

        public UInt16 LOALMaxSize
        {
            get
            {
                return m_iLOALMaxSize;
            }

            set
            {
                m_iLOALMaxSize = value;
            }
        }

        public UInt16 LOALCurrentSize
        {
            get
            {
                return m_iLOALCurrentSize;
            }

            set
            {
                m_iLOALCurrentSize = value;
            }
        }

        public UInt16 NATMaxSize
        {
            get
            {
                return m_iNATMaxSize;
            }

            set
            {
                m_iNATMaxSize = value;
            }
        }

        public UInt16 NATCurrentSize
        {
            get
            {
                return m_iNATCurrentSize;
            }

            set
            {
                m_iNATCurrentSize = value;
            }
        }

        public UInt16 FATMaxSize
        {
            get
            {
                return m_iFATMaxSize;
            }

            set
            {
                m_iFATMaxSize = value;
            }
        }

        public UInt16 LOTCurrentSize
        {
            get
            {
                return m_iLOTCurrentSize;
            }

            set
            {
                m_iLOTCurrentSize = value;
            }
        }

        public UInt16 FATCurrentSize
        {
            get
            {
                return m_iFATCurrentSize;
            }

            set
            {
                m_iFATCurrentSize = value;
            }
        }

        /// <summary>
        /// The schedule and system log sizes follow the same maximum and current pattern as the
        /// lists above, with the same 0 to 65535 range.
        /// </summary>
        public UInt16 ScheduleMaxSize
        {
            get
            {
                return m_iScheduleMaxSize;
            }

            set
            {
                m_iScheduleMaxSize = value;
            }
        }

        public UInt16 ScheduleCurrentSize
        {
            get
            {
                return m_iScheduleCurrentSize;
            }

            set
            {
                m_iScheduleCurrentSize = value;
            }
        }

        public UInt16 SysLogMaxSize
        {
            get
            {
                return m_iSysLogMaxSize;
            }

            set
            {
                m_iSysLogMaxSize = value;
            }
        }

        /// <summary>
        /// Nothing ties this to SysLogMaxSize, so a value above the maximum is stored as given.
        /// </summary>
        public UInt16 SysLogCurrentSize
        {
            get
            {
                return m_iSysLogCurrentSize;
            }

            set
            {
                m_iSysLogCurrentSize = value;
            }
        }

        #endregion
    }
}
