/*
 * Carries the state shared by one SGUFI import: the imported data, the issue list and the system
 * version, which are fixed once constructed, plus mutable progress fields and per-category import
 * counters. The constructor seeds key-related state from the inserted key and its PD port. It
 * gives every flag and reference a known starting value before any import step reads it.
 */
using System;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.CLIQ.CLIQObjects;

namespace ElvoTor.FileFormats.ELS.AdapterUtils
{
    public class SGUFIAdapterContext
    {
        #region Properties
        /// <summary>
        /// These three have private setters, so they keep their constructor values for the life of
        /// the context.
        /// </summary>
        public SGUFIImportedData ImportedData { get; private set; }
        public FileFormatsImportIssues Issues { get; private set; }
        public long SystemVersion { get; private set; }
        public int IDSystem { get; set; }
        public bool SystemSavingStarted { get; set; }
        public AACode PreviousAACode { get; set; }
        public CLIQAPIElementIdentity InsertedCKey { get; set; }
        public bool ConfigurationAACodeUpdated { get; set; }
        public CLIQAPIAACompany AACompany { get; set; }
        public String MKS { get; set; }
        public CLIQAPIPDPort CKeyPDPort { get; set; }
        /// <summary>
        /// The import counters are not set in the constructor, so each starts at the int default of
        /// zero.
        /// </summary>
        public int ImportedMechanicalKeys { get; set; }
        public int ImportedElectronicKeys { get; set; }
        public int ImportedRemotePDs { get; set; }
        public int ImportedScheduleTemplates { get; set; }
        public int ImportedCylinders { get; set; }
        public int ImportedCylinderGroups { get; set; }
        public int ImportedPersons { get; set; }
        public int ImportedHandOuts { get; set; }
        public int CreatedJobs { get; set; }
        public CKey MasterCKey { get; set; }
        public MigrateBackupMode MigrateBackupMode { get; set; }
        public SGUFIImportMode ImportMode { get; set; }
        public CKey ReplacedCKey { get; set; }
        public Boolean ImportCylinderGroups { get; set; }
        public bool SupportMode { get; set; }
        #endregion Properties
        #region Constructors
        public SGUFIAdapterContext(SGUFIImportedData importedData, FileFormatsImportIssues issues, long systemVersion, CLIQAPIAACompany aaCompany, CLIQAPIElementIdentity insertedCKey, CLIQAPIPDPort cKeyPDPort, Boolean supportMode = false)
        {
            this.ImportedData = importedData;
            this.Issues = issues;
            this.SystemVersion = systemVersion;
            this.InsertedCKey = insertedCKey;
            // PreviousAACode starts as the code built from byte 0 rather than null, so it can be
            // read before any code has been recorded.
            this.PreviousAACode = ElvoTor.CLIQ.CLIQObjects.AACode.FromByte(0);
            this.IDSystem = 0;
            this.SystemSavingStarted = false;
            this.ConfigurationAACodeUpdated = false;
            this.AACompany = aaCompany;
            // MKS is copied once here, so assigning a different InsertedCKey later does not change
            // it.
            this.MKS = insertedCKey.MKS;
            this.CKeyPDPort = cKeyPDPort;
            // The master and replaced keys start unset and are only filled in if a later step
            // assigns them.
            this.MasterCKey = null;
            this.ReplacedCKey = null;
            // Cylinder groups are imported unless a caller turns this off after construction.
            this.ImportCylinderGroups = true;
            // Support mode is off unless the caller passes true.
            SupportMode = supportMode;
        }
        #endregion Constructors

    }
}
