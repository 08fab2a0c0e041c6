/*
 * Holds the state shared across one XML import: the export data being read, the import mode, the
 * issues collected and the target system ID, all of which can be replaced after construction.
 */
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.FileFormats.XML.DataModel
{
    public class XMLImportContext
    {
        private XMLExport _data;
        private XMLImportMode _importMode;
        private FileFormatsImportIssues _issues;

        private int _idSystem;

        /// <summary>
        /// Starts with a new empty export and issue collection and system ID 0, while ImportMode
        /// keeps its default enum value.
        /// </summary>
        public XMLImportContext()
        {
            _data = new XMLExport();
            _issues = new FileFormatsImportIssues();

            IDSystem = 0;
        }

        /// <summary>
        /// Computed from Data on every access, so it follows any export later assigned to Data.
        /// </summary>
        public string MKS => _data.MKSInfo.MKSName;
        public XMLExport Data { get => _data; set => _data = value; }
        public XMLImportMode ImportMode { get => _importMode; set => _importMode = value; }
        public FileFormatsImportIssues Issues { get => _issues; set => _issues = value; }
        public int IDSystem { get => _idSystem; set => _idSystem = value; }
    }
}
