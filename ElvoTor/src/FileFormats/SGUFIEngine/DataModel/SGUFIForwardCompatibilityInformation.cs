/*
 * Holds forward-compatibility settings with no logic of its own: an active flag, a version number,
 * and start, end and length values describing a record range. Every value is a plain field behind
 * a settable property.
 */
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFIForwardCompatibilityInformation
    {
        #region Fields

        private bool _Active;
        private int _Version;
        private int _RecordStart;
        private int _RecordEnd;
        private int _RecordLength;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// A new instance starts active, at version 1, with a zero range. RecordStart, RecordEnd
        /// and RecordLength are independent values: setting one never adjusts the others, and
        /// nothing checks that they agree.
        /// </summary>
        public SGUFIForwardCompatibilityInformation()
        {
            Active = true;
            Version = 1;
            RecordStart = 0;
            RecordEnd = 0;
            RecordLength = 0;
        }

        #endregion Constructors

        #region Properties

        public bool Active
        {
            get
            {
                return _Active;
            }
            set
            {
                _Active = value;
            }
        }

        public int Version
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

        public int RecordStart
        {
            get
            {
                return _RecordStart;
            }
            set
            {
                _RecordStart = value;
            }
        }

        public int RecordEnd
        {
            get
            {
                return _RecordEnd;
            }
            set
            {
                _RecordEnd = value;
            }
        }

        public int RecordLength
        {
            get
            {
                return _RecordLength;
            }
            set
            {
                _RecordLength = value;
            }
        }

        #endregion Properties
    }
}
