using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Represents the Key Revocation List (KRL) data including header, body, and keys.
    /// </summary>
    public class KRLData
    {
        #region Private Fields

        private byte[] _krlHeader;
        private byte[] _krlBody;
        private KRLKey[] _keys;

        #endregion Private Fields

        /// <summary>
        /// Empty arrays rather than null, so callers can read Length or enumerate before any data
        /// is set.
        /// </summary>
        public KRLData()
        {
            // Setters accept null, so the empty-array default holds only until something assigns
            // null.
            KRLHeader = new byte[0];
            KRLBody = new byte[0];
            KRLKeys = new KRLKey[0];
        }

        /// <summary>
        /// Gets or sets the raw KRL header bytes.
        /// </summary>
        public byte[] KRLHeader
        {
            get => _krlHeader;
            set => _krlHeader = value;
        }

        /// <summary>
        /// Gets or sets the raw KRL body bytes.
        /// </summary>
        public byte[] KRLBody
        {
            get => _krlBody;
            set => _krlBody = value;
        }

        /// <summary>
        /// Gets or sets the array of blocked keys in the KRL.
        /// </summary>
        public KRLKey[] KRLKeys
        {
            get => _keys;
            set => _keys = value;
        }
    }
}
