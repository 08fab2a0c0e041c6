/*
 * Holds the random-modifier data of an import as a list of per-file entries, each with a random
 * key, a MAC and its own list of file keys.
 */
using ElvoTor.Utils.Security;
using System.Collections.Generic;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportRandomModifiersInformation
    {
        public CLIQAPIImportRandomModifiersInformation()
        {
            // The list is created here and its setter is private, so callers can add or remove
            // entries but cannot replace the list or set it to null.
            this.Files = new List<CLIQAPIImportRandomModifiersFileInfo>();
        }

        private List<CLIQAPIImportRandomModifiersFileInfo> _files;
        public List<CLIQAPIImportRandomModifiersFileInfo> Files
        {
            get { return this._files; }
            private set { this._files = value; }
        }
    }

    public class CLIQAPIImportRandomModifiersFileInfo
    {
        public CLIQAPIImportRandomModifiersFileInfo()
        {
            // FileKeys follows the same pattern, while FileRandomKey and MAC stay null until
            // assigned.
            this.FileKeys = new List<ProtectedBytes>();
        }

        private ProtectedBytes _fileRandomKey;
        public ProtectedBytes FileRandomKey
        {
            get { return this._fileRandomKey; }
            set { this._fileRandomKey = value; }
        }

        private ProtectedBytes _mac;
        public ProtectedBytes MAC
        {
            get { return this._mac; }
            set { this._mac = value; }
        }

        private List<ProtectedBytes> _fileKeys;
        public List<ProtectedBytes> FileKeys
        {
            get { return this._fileKeys; }
            private set { this._fileKeys = value; }
        }
    }
}
