/*
 * Describes one table-of-contents entry: the section type, its offset and length, a record count,
 * a section version and trick information. All of them are stored as plain settable values.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFITOCItem
    {
        #region Fields
        private SGUFISectionType _SectionType;
        private int _Offset;
        private int _Length;
        private int _Records;
        private SGUFIVersion _Version;
        private SGUFITrickInformation _Tricks;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Each item gets its own Version (0.0) and SGUFITrickInformation object. Items therefore
        /// never share these instances, and their members can be set right after construction
        /// without a null check.
        /// </summary>
        public SGUFITOCItem()
        {
            SectionType = SGUFISectionType.None;
            Offset = 0;
            Length = 0;
            Records = 0;
            Version = new SGUFIVersion(0, 0);
            Tricks = new SGUFITrickInformation();
        }

        #endregion Constructors

        #region Properties

        public SGUFISectionType SectionType
        {
            get
            {
                return _SectionType;
            }
            set
            {
                _SectionType = value;
            }
        }

        /// <summary>
        /// Offset and Length are 32-bit signed ints, so positions and sizes above int.MaxValue
        /// (about 2 GB) cannot be represented.
        /// </summary>
        public int Offset
        {
            get
            {
                return _Offset;
            }
            set
            {
                _Offset = value;
            }
        }

        public int Length
        {
            get
            {
                return _Length;
            }
            set
            {
                _Length = value;
            }
        }

        public int Records
        {
            get
            {
                return _Records;
            }
            set
            {
                _Records = value;
            }
        }

        public SGUFIVersion Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }

        public SGUFITrickInformation Tricks
        {
            get
            {
                return _Tricks;
            }
            set
            {
                _Tricks = value;
            }
        }

        #endregion Properties
    }
}
