using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Represents a blocked key in the Key Revocation List, identified by its F-Code, GR (Group), and UID (Unique ID).
    /// </summary>
    public class KRLKey
    {
        /// <summary>
        /// FCode is a single byte here, while GR and UID are plain ints.
        /// </summary>
        private byte _fcode;
        private int _gr;
        private int _uid;
        private string _disableCommand;

        /// <summary>
        /// A new entry has FCode, GR and UID at 0 and an empty command; those zeros are defaults,
        /// not a real key.
        /// </summary>
        public KRLKey()
        {
            FCode = 0;
            GR = 0;
            UID = 0;
            DisableCommand = "";
        }

        /// <summary>
        /// Gets or sets the F-Code of the blocked key.
        /// </summary>
        public byte FCode
        {
            get => _fcode;
            set => _fcode = value;
        }

        /// <summary>
        /// Gets or sets the Group (GR) of the blocked key.
        /// </summary>
        public int GR
        {
            get => _gr;
            set => _gr = value;
        }

        /// <summary>
        /// Gets or sets the Unique ID (UID) of the blocked key.
        /// </summary>
        public int UID
        {
            get => _uid;
            set => _uid = value;
        }

        /// <summary>
        /// Gets or sets the disable command associated with this blocked key.
        /// </summary>
        public string DisableCommand
        {
            get => _disableCommand;
            set => _disableCommand = value;
        }
    }
}
