/*
 * Base class for section readers. Read stores the stream reader and the file's format version in
 * properties with private setters. Derived classes then call CanReadMoreFields to decide whether
 * the file is new enough to contain a given field.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFISectionData : ISGUFISectionData
    {
        #region Fields

        private ICustomStreamReader _reader;
        private SGUFIVersion _Version;

        #endregion Fields

        #region Constructors

        public SGUFISectionData()
        {
        }

        #endregion Constructors

        #region Properties

        protected ICustomStreamReader Reader
        {
            get
            {
                return _reader;
            }
            private set
            {
                _reader = value;
            }
        }

        protected SGUFIVersion Version
        {
            get
            {
                return _Version;
            }
            private set
            {
                _Version = value;
            }
        }

        #endregion Properties

        #region Public Methods

        public virtual void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            Reader = reader;
            Version = version;
        }

        /// <summary>
        /// Packs each version as Major*1000+Minor and returns true when the given version is not
        /// newer than the one being read. For example, 2.3 gives 2003 and a file at 2.10 gives
        /// 2010, so the result is true. Read must run first, or Version is null.
        /// </summary>
        protected bool CanReadMoreFields(SGUFIVersion classSGUFIVersion)
        {
            int comparingValue = classSGUFIVersion.Major * 1000 + classSGUFIVersion.Minor;
            int currentReadingValue = this.Version.Major * 1000 + this.Version.Minor;
            if (comparingValue <= currentReadingValue)
                return true;
            else
                return false;
        }

        #endregion Public Methods
    }
}
