/*
 * Decodes the table of systems: a four-byte count followed by that many variable-length entries,
 * each turned into an SGUFITableOfSystemsItem and appended to Systems. Parse keeps one running
 * offset, reads integers with BitConverter in host byte order, and reads each string as a
 * four-byte length followed by UTF-8 bytes. NumberOfSystems and Systems have private setters, so
 * outside code can fill the table only through Parse. The list that Systems returns can still be
 * changed by callers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFITableOfSystems
    {
        #region Fields

        private int _NumberOfSystems;
        private List<SGUFITableOfSystemsItem> _Systems;

        #endregion Fields

        #region Constructors

        public SGUFITableOfSystems()
        {
            NumberOfSystems = 0;
            Systems = new List<SGUFITableOfSystemsItem>();
        }

        #endregion Constructors

        #region Properties

        public int NumberOfSystems
        {
            get
            {
                return _NumberOfSystems;
            }
            private set
            {
                _NumberOfSystems = value;
            }
        }

        public List<SGUFITableOfSystemsItem> Systems
        {
            get
            {
                return _Systems;
            }
            private set
            {
                _Systems = value;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Returns false instead of throwing when data is null, too short or holds a negative
        /// length, because the whole decode sits inside a catch-all. Items parsed before a failure
        /// stay in Systems.
        /// </summary>
        public bool Parse(byte[] data)
        {
            try
            {
                int index = 0;

                // The header count is stored before any item is read, so after a failure
                // NumberOfSystems can be larger than Systems.Count. A zero or negative count skips
                // the loop and returns true with no items.
                this.NumberOfSystems = BitConverter.ToInt32(data, index);
                index += 4;

                int byteLength;
                // Each call appends to the existing list, so parsing twice yields both sets of
                // items. Per item the layout is 4 + 4 + SUID + 4 + 4 + IDText + 4 + 4 bytes. For
                // example, a 3-byte SUID and a 4-byte IDText take 31 bytes, so one such item needs
                // 35 bytes including the count.
                for (int i = 0; i < this.NumberOfSystems; i++)
                {
                    SGUFITableOfSystemsItem SGUFITableOfSystemsItem = new SGUFITableOfSystemsItem();
                    SGUFITableOfSystemsItem.IDSystem = BitConverter.ToInt32(data, index);
                    index += 4;

                    byteLength = BitConverter.ToInt32(data, index);
                    index += 4;

                    byte[] bufferSUID = new byte[byteLength];
                    Array.Copy(data, index, bufferSUID, 0, byteLength);
                    SGUFITableOfSystemsItem.SUID = System.Text.Encoding.UTF8.GetString(bufferSUID);
                    index += byteLength;

                    SGUFITableOfSystemsItem.Version = BitConverter.ToInt32(data, index);
                    index += 4;
                    byteLength = BitConverter.ToInt32(data, index);
                    index += 4;
                    byte[] bufferIDText = new byte[byteLength];
                    Array.Copy(data, index, bufferIDText, 0, byteLength);
                    SGUFITableOfSystemsItem.IDText = System.Text.Encoding.UTF8.GetString(bufferIDText);
                    // Only IDText is trimmed of surrounding whitespace; SUID is kept exactly as
                    // decoded.
                    SGUFITableOfSystemsItem.IDText = SGUFITableOfSystemsItem.IDText.Trim();
                    index += byteLength;

                    SGUFITableOfSystemsItem.Offset = BitConverter.ToInt32(data, index);
                    index += 4;

                    SGUFITableOfSystemsItem.Length = BitConverter.ToInt32(data, index);
                    index += 4;

                    this.Systems.Add(SGUFITableOfSystemsItem);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Plain holder for one decoded system entry. Parse assigns all six properties, so the
    /// constructor's zero and empty defaults remain only on items that are created directly.
    /// </summary>
    public class SGUFITableOfSystemsItem
    {
        #region Fields

        private int _IDSystem;
        private string _SUID;
        private int _Version;
        private string _IDText;
        private int _Offset;
        private int _Length;

        #endregion Fields

        #region Constructors

        public SGUFITableOfSystemsItem()
        {
            IDSystem = 0;
            SUID = "";
            Version = 0;
            IDText = "";
            Offset = 0;
            Length = 0;
        }

        #endregion Constructors

        #region Properties

        public int IDSystem
        {
            get
            {
                return _IDSystem;
            }
            set
            {
                _IDSystem = value;
            }
        }

        public string SUID
        {
            get
            {
                return _SUID;
            }
            set
            {
                _SUID = value;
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

        public string IDText
        {
            get
            {
                return _IDText;
            }
            set
            {
                _IDText = value;
            }
        }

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

        #endregion Properties
    }
}
