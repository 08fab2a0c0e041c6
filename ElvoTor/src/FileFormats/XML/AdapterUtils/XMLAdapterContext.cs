using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.Systems;

namespace ElvoTor.FileFormats.XML.AdapterUtils
{
    /// <summary>
    /// Working state shared across one import run. Input objects are fixed at construction, and
    /// everything else is updated as the import proceeds.
    /// </summary>
    public class XMLAdapterContext
    {
        private XMLExport _data;
        private FileFormatsImportIssues _issues;

        private CLIQAPIAACompany _aaCompany;
        private CLIQAPIElementIdentity _insertedCKey;
        private CLIQAPIPDPort _ckeyPDPort;
        private AACode _previousAACode;
        private bool _configurationAACodeUpdated;

        private int _idSystem;
        private bool _systemSavingStarted;
        private int _maxIDCKeyUsed;
        private int _maxIDKeyLineUsed;
        private int _maxIDMechanicalKeyUsed;
        private int _maxIDElectronicKeyUsed;
        private int _maxIDCylinderUsed;
        private int _maxIDRemotePDUsed;
        private int _maxIDPersonUsed;
        private int _maxIDHandOutUsed;
        private int _maxIDHandInUsed;
        private XMLAdapterContextLookups _dataLookups;

        private SystemType _systemType;
        private CKey _masterCKey;
        private SystemData _systemData;
        private XMLImportMode _importMode;
        private CKey _newMasterCKey;
        private bool _masterCKeyChanged;
        private bool _supportMode;

        private CKey _replacedCKey;

        /// <summary>
        /// supportMode defaults to false, so callers that omit it import in normal mode.
        /// </summary>
        public XMLAdapterContext(
            XMLExport data,
            FileFormatsImportIssues issues,
            CLIQAPIAACompany aaCompany,
            CLIQAPIElementIdentity insertedCKey,
            CLIQAPIPDPort cKeyPDPort,
            bool supportMode = false
        )
        {
            Data = data;
            Issues = issues;
            AACompany = aaCompany;
            InsertedCKey = insertedCKey;
            CKeyPDPort = cKeyPDPort;
            // Starts from the AA code built from byte zero until the real previous code is
            // recorded.
            PreviousAACode = AACode.FromByte(0);
            ConfigurationAACodeUpdated = false;

            // Zero stands for no system ID assigned yet.
            IDSystem = 0;
            SystemSavingStarted = false;
            // Each MaxID counter holds the highest ID already taken, so the next record of that
            // type gets the counter plus one. For example, a counter at 0 gives the first record
            // ID 1.
            MaxIDCKeyUsed = 0;
            MaxIDKeyLineUsed = 0;
            MaxIDMechanicalKeyUsed = 0;
            MaxIDElectronicKeyUsed = 0;
            MaxIDCylinderUsed = 0;
            MaxIDRemotePDUsed = 0;
            // Person and HandOut start at 1 rather than 0, so their first new records get ID 2,
            // and ID 1 is never handed out by these counters.
            MaxIDPersonUsed = 1;
            MaxIDHandOutUsed = 1;
            // HandIn starts at 0 like the other record types, unlike HandOut.
            MaxIDHandInUsed = 0;
            // Lookups start empty and are filled as records are imported.
            DataLookups = new XMLAdapterContextLookups();

            SystemType = SystemType.None;
            ImportMode = XMLImportMode.None;
            // Null means no new master key has been chosen; MasterCKeyChanged stays false until
            // one is.
            NewMasterCKey = null;
            MasterCKeyChanged = false;
            SupportMode = supportMode;
        }

        #region Properties
        /// <summary>
        /// Data from xml import
        /// </summary>
        public XMLExport Data { get => _data; private set => _data = value; }
        /// <summary>
        /// All issues found while importing
        /// </summary>
        public FileFormatsImportIssues Issues { get => _issues; private set => _issues = value; }
        /// <summary>
        /// Company to which AC is belonging
        /// </summary>
        public CLIQAPIAACompany AACompany { get => _aaCompany; private set => _aaCompany = value; }
        /// <summary>
        /// Insert CKeyData
        /// </summary>
        public CLIQAPIElementIdentity InsertedCKey { get => _insertedCKey; private set => _insertedCKey = value; }

        /// <summary>
        /// Insert CKeyData
        /// </summary>
        public CLIQAPIPDPort CKeyPDPort { get => _ckeyPDPort; private set => _ckeyPDPort = value; }

        /// <summary>
        /// System AACode before any update operation
        /// </summary>
        public AACode PreviousAACode { get => _previousAACode; set => _previousAACode = value; }
        /// <summary>
        /// If Configuration AACode has been updated during importing operation
        /// </summary>
        public bool ConfigurationAACodeUpdated { get => _configurationAACodeUpdated; set => _configurationAACodeUpdated = value; }

        /// <summary>
        /// ID of the system
        /// </summary>
        public int IDSystem { get => _idSystem; set => _idSystem = value; }
        /// <summary>
        /// True whenever system saving process has been started
        /// </summary>
        public bool SystemSavingStarted { get => _systemSavingStarted; set => _systemSavingStarted = value; }
        /// <summary>
        /// Maximum CKey ID used so far
        /// </summary>
        public int MaxIDCKeyUsed { get => _maxIDCKeyUsed; set => _maxIDCKeyUsed = value; }
        /// <summary>
        /// Maximum KeyLine ID used so far
        /// </summary>
        public int MaxIDKeyLineUsed { get => _maxIDKeyLineUsed; set => _maxIDKeyLineUsed = value; }
        /// <summary>
        /// Maximum MechanicalKey ID used so far
        /// </summary>
        public int MaxIDMechanicalKeyUsed { get => _maxIDMechanicalKeyUsed; set => _maxIDMechanicalKeyUsed = value; }
        /// <summary>
        /// Maximum ElectronicKey ID used so far
        /// </summary>
        public int MaxIDElectronicKeyUsed { get => _maxIDElectronicKeyUsed; set => _maxIDElectronicKeyUsed = value; }
        /// <summary>
        /// Maximum Cylinder ID used so far
        /// </summary>
        public int MaxIDCylinderUsed { get => _maxIDCylinderUsed; set => _maxIDCylinderUsed = value; }
        /// <summary>
        /// Maximum RemotePD ID used so far
        /// </summary>
        public int MaxIDRemotePDUsed { get => _maxIDRemotePDUsed; set => _maxIDRemotePDUsed = value; }
        /// <summary>
        /// Maximum Person ID used so far
        /// </summary>
        public int MaxIDPersonUsed { get => _maxIDPersonUsed; set => _maxIDPersonUsed = value; }
        /// <summary>
        /// Maximum HandOut ID used so far
        /// </summary>
        public int MaxIDHandOutUsed { get => _maxIDHandOutUsed; set => _maxIDHandOutUsed = value; }
        /// <summary>
        /// Maximum HandIn ID used so far
        /// </summary>
        public int MaxIDHandInUsed { get => _maxIDHandInUsed; set => _maxIDHandInUsed = value; }
        /// <summary>
        /// Contains Key, KeyLine and CKeys lookups
        /// </summary>
        public XMLAdapterContextLookups DataLookups { get => _dataLookups; set => _dataLookups = value; }

        /// <summary>
        /// Current master ckey
        /// </summary>
        public CKey MasterCKey { get => _masterCKey; set => _masterCKey = value; }
        /// <summary>
        /// System type being imported
        /// </summary>
        public SystemType SystemType { get => _systemType; set => _systemType = value; }
        /// <summary>
        /// System data to restore
        /// </summary>
        public SystemData SystemData { get => _systemData; set => _systemData = value; }
        /// <summary>
        /// Import mode
        /// </summary>
        public XMLImportMode ImportMode { get => _importMode; set => _importMode = value; }
        /// <summary>
        /// New master ckey for tenant systems
        /// </summary>
        public CKey NewMasterCKey { get => _newMasterCKey; set => _newMasterCKey = value; }
        /// <summary>
        /// Was master ckey changed
        /// </summary>
        public bool MasterCKeyChanged { get => _masterCKeyChanged; set => _masterCKeyChanged = value; }
        /// <summary>
        /// Indicates whether System is being imported with support mode on
        /// </summary>
        public bool SupportMode { get => _supportMode; set => _supportMode = value; }
        /// <summary>
        /// Left null by the constructor, so readers must allow for no replaced key.
        /// </summary>
        public CKey ReplacedCKey { get => _replacedCKey; set => _replacedCKey = value; }
        #endregion
    }
}
