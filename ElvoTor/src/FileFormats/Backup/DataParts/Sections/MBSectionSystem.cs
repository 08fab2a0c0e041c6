/*
 * Moves one system's data between the database context and a backup, with one child section object
 * per kind of record. On export, GetData copies the system's ID and number and then asks each
 * section, in a fixed order, to read its rows for that system ID. Before each section it runs the
 * ExportBackup cancel check and writes a technical log line. On import, SaveData writes SystemData
 * first, stores the ID it ends with in context.NewSystemID, and then saves the other sections
 * against that ID, updating the progress text and running the ImportBackup cancel check at each
 * step. LoadModels resets the in-memory services for the system, and SaveData calls it twice.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Root section for one system in the backup. It holds the system's ID and number plus one
    /// child section per record kind, and it decides the order in which those sections are exported
    /// and imported. The three manager services it needs are looked up on first use rather than in
    /// the constructor.
    /// </summary>
    public class MBSectionSystem : MBDataPart
    {
        /// <summary>
        /// Backing fields for the lazily resolved services below. Each stays null until its
        /// property is first read, and after that the resolved instance is reused for the life of
        /// this object.
        /// </summary>
        private IProgressViewActions _progressViewActionsCache;
        private ILogManager _logManagerCache;
        private ILanguageManager _languageManagerCache;

        /// <summary>
        /// Resolves the progress service from ServiceLocator.Current on first access and stores it
        /// through the ?? assignment, so later reads return the cached instance without another
        /// lookup. If the lookup returns null, the field stays null and the next read tries the
        /// lookup again.
        /// </summary>
        private IProgressViewActions _progressViewActions { get { return _progressViewActionsCache ?? (_progressViewActionsCache = ServiceLocator.Current.GetService<IProgressViewActions>()); } }

        /// <summary>
        /// Same lazy pattern for the log manager. Only GetData reads it, to write one technical
        /// message before each exported section.
        /// </summary>
        private ILogManager _logManager { get { return _logManagerCache ?? (_logManagerCache = ServiceLocator.Current.GetService<ILogManager>()); } }
        /// <summary>
        /// Same lazy pattern for the language manager. Only SaveData reads it, to turn each import
        /// step key into the text shown in the progress view.
        /// </summary>
        private ILanguageManager _languageManager { get { return _languageManagerCache ?? (_languageManagerCache = ServiceLocator.Current.GetService<ILanguageManager>()); } }

        /// <summary>
        /// System identity as copied by GetData. SaveData never reads these two fields and keys
        /// every import call on SystemData.ID instead.
        /// </summary>
        int _ID;
        string _systemNumber;
        /// <summary>
        /// One child section per record kind. The constructor creates each one, its own GetData
        /// fills it on export, and its own SaveData writes it on import. This class only fixes the
        /// calling order and the arguments passed.
        /// </summary>
        MBSectionSystemData _systemData;
        MBSectionSystemCounters _systemCounters;
        MBSectionUsers _users;
        MBSectionPersons _persons;
        MBSectionCKeys _cKeys;
        MBSectionKeyLines _keyLines;
        MBSectionMechanicalKeys _mechanicalKeys;
        MBSectionKeyGroups _keyGroups;
        MBSectionElectronicKeys _electronicKeys;
        MBSectionHandOuts _handOuts;
        MBSectionHandIns _handIns;
        MBSectionOverdueKeyNotifications _overdueKeyNotifications;
        MBSectionOverdueEmployeeNotifications _overdueEmployeeNotifications;
        MBSectionOverdueVisitorNotifications _overdueVisitorNotifications;
        MBSectionBackupReminderNotifications _backupReminderNotifications;
        MBSectionCylinders _cylinders;
        MBSectionCylinderGroups _cylinderGroups;
        MBSectionJobs _jobs;
        MBSectionAccesses _accesses;
        MBSectionAuditTrailCylinders _auditTrailCylinders;
        MBSectionAuditTrailKeys _auditTrailKeys;
        MBSectionSecurity _security;
        MBSectionCLIQSecureInfo _cLIQSecureInfo;
        MBSectionBackwardsCompatibilityInformation _backwardsInfo;

        /// <summary>
        /// Schedule templates, the three event logs and remote PDs. On import, ScheduleTemplates is
        /// the only one of these that also receives mksToImport; the others get just the system ID.
        /// </summary>
        MBSectionScheduleTemplates _scheduleTemplates;
        MBSectionEventsImportCreation _eventsImportCreation;
        MBSectionEventsStatusChange _eventsStatusChange;
        MBSectionEventsAccessChange _eventsAccessChange;
        MBSectionRemotePDs _remotePDs;

        /// <summary>
        /// Firmware sections. During import both are saved after the first LoadModels call and
        /// before the system counters are revisited.
        /// </summary>
        MBSectionEncryptedFirmwares _encryptedFirmwares;
        MBSectionCylinderFirmwareUpgradeSessions _cylinderFirmwareUpgradeSessions;

        /// <summary>
        /// Controller is the only section whose calls take a whole system object instead of an ID:
        /// the SystemData model on export and the SystemData section on import.
        /// </summary>
        MBSectionController _controller;
        MBSectionCLIQCylinderGroups _cLIQCylinderGroups;

        /// <summary>
        /// Events file management is the last section read on export. On import it is written
        /// together with the other event sections, before the first LoadModels call.
        /// </summary>
        MBSectionEventsFileManagement _eventsFileManagement;

        /// <summary>
        /// Starts an empty system with ID 0, an empty number and a fresh instance of every section.
        /// As a result, every section property is non-null when GetData or SaveData runs, and both
        /// methods rely on that because neither checks for null.
        /// </summary>
        public MBSectionSystem() : base()
        {
            ID = 0;
            SystemNumber = "";
            SystemData = new MBSectionSystemData();
            SystemCounters = new MBSectionSystemCounters();
            Users = new MBSectionUsers();
            Persons = new MBSectionPersons();
            CKeys = new MBSectionCKeys();
            KeyLines = new MBSectionKeyLines();
            MechanicalKeys = new MBSectionMechanicalKeys();
            KeyGroups = new MBSectionKeyGroups();
            ElectronicKeys = new MBSectionElectronicKeys();
            HandOuts = new MBSectionHandOuts();
            HandIns = new MBSectionHandIns();
            OverdueKeyNotifications = new MBSectionOverdueKeyNotifications();
            OverdueEmployeeNotifications = new MBSectionOverdueEmployeeNotifications();
            OverdueVisitorNotifications = new MBSectionOverdueVisitorNotifications();
            BackupReminderNotifications = new MBSectionBackupReminderNotifications();
            Cylinders = new MBSectionCylinders();
            CylinderGroups = new MBSectionCylinderGroups();
            Jobs = new MBSectionJobs();
            Accesses = new MBSectionAccesses();
            AuditTrailCylinders = new MBSectionAuditTrailCylinders();
            AuditTrailKeys = new MBSectionAuditTrailKeys();
            Security = new MBSectionSecurity();
            CLIQSecureInfo = new MBSectionCLIQSecureInfo();
            BackwardsInfo = new MBSectionBackwardsCompatibilityInformation();
            ScheduleTemplates = new MBSectionScheduleTemplates();
            EventsImportCreation = new MBSectionEventsImportCreation();
            EventsStatusChange = new MBSectionEventsStatusChange();
            EventsAccessChange = new MBSectionEventsAccessChange();
            RemotePDs = new MBSectionRemotePDs();
            EncryptedFirmwares = new MBSectionEncryptedFirmwares();
            CylinderFirmwareUpgradeSessions = new MBSectionCylinderFirmwareUpgradeSessions();

            Controller = new MBSectionController();

            CLIQCylinderGroups = new MBSectionCLIQCylinderGroups();

            EventsFileManagement = new MBSectionEventsFileManagement();
        }

        /// <summary>
        /// Plain wrappers over the fields above. A setter replaces the whole section instance, and
        /// any later GetData or SaveData call works on the replacement.
        /// </summary>
        public int ID { get => _ID; set => _ID = value; }
        public string SystemNumber { get => _systemNumber; set => _systemNumber = value; }
        public MBSectionSystemData SystemData { get => _systemData; set => _systemData = value; }
        public MBSectionSystemCounters SystemCounters { get => _systemCounters; set => _systemCounters = value; }
        public MBSectionUsers Users { get => _users; set => _users = value; }
        public MBSectionPersons Persons { get => _persons; set => _persons = value; }
        public MBSectionCKeys CKeys { get => _cKeys; set => _cKeys = value; }
        public MBSectionKeyLines KeyLines { get => _keyLines; set => _keyLines = value; }
        public MBSectionMechanicalKeys MechanicalKeys { get => _mechanicalKeys; set => _mechanicalKeys = value; }
        public MBSectionKeyGroups KeyGroups { get => _keyGroups; set => _keyGroups = value; }
        public MBSectionElectronicKeys ElectronicKeys { get => _electronicKeys; set => _electronicKeys = value; }
        public MBSectionHandOuts HandOuts { get => _handOuts; set => _handOuts = value; }
        public MBSectionHandIns HandIns { get => _handIns; set => _handIns = value; }
        public MBSectionOverdueKeyNotifications OverdueKeyNotifications { get => _overdueKeyNotifications; set => _overdueKeyNotifications = value; }
        public MBSectionOverdueEmployeeNotifications OverdueEmployeeNotifications { get => _overdueEmployeeNotifications; set => _overdueEmployeeNotifications = value; }
        public MBSectionOverdueVisitorNotifications OverdueVisitorNotifications { get => _overdueVisitorNotifications; set => _overdueVisitorNotifications = value; }
        public MBSectionBackupReminderNotifications BackupReminderNotifications { get => _backupReminderNotifications; set => _backupReminderNotifications = value; }
        public MBSectionCylinders Cylinders { get => _cylinders; set => _cylinders = value; }
        public MBSectionCylinderGroups CylinderGroups { get => _cylinderGroups; set => _cylinderGroups = value; }
        public MBSectionJobs Jobs { get => _jobs; set => _jobs = value; }
        public MBSectionAccesses Accesses { get => _accesses; set => _accesses = value; }
        public MBSectionAuditTrailCylinders AuditTrailCylinders { get => _auditTrailCylinders; set => _auditTrailCylinders = value; }
        public MBSectionAuditTrailKeys AuditTrailKeys { get => _auditTrailKeys; set => _auditTrailKeys = value; }
        public MBSectionSecurity Security { get => _security; set => _security = value; }
        public MBSectionCLIQSecureInfo CLIQSecureInfo { get => _cLIQSecureInfo; set => _cLIQSecureInfo = value; }
        public MBSectionBackwardsCompatibilityInformation BackwardsInfo { get => _backwardsInfo; set => _backwardsInfo = value; }
        public MBSectionScheduleTemplates ScheduleTemplates { get => _scheduleTemplates; set => _scheduleTemplates = value; }
        public MBSectionEventsImportCreation EventsImportCreation { get => _eventsImportCreation; set => _eventsImportCreation = value; }
        public MBSectionEventsStatusChange EventsStatusChange { get => _eventsStatusChange; set => _eventsStatusChange = value; }
        public MBSectionEventsAccessChange EventsAccessChange { get => _eventsAccessChange; set => _eventsAccessChange = value; }
        public MBSectionRemotePDs RemotePDs { get => _remotePDs; set => _remotePDs = value; }
        public MBSectionEncryptedFirmwares EncryptedFirmwares { get => _encryptedFirmwares; set => _encryptedFirmwares = value; }
        public MBSectionCylinderFirmwareUpgradeSessions CylinderFirmwareUpgradeSessions { get => _cylinderFirmwareUpgradeSessions; set => _cylinderFirmwareUpgradeSessions = value; }
        public MBSectionController Controller { get => _controller; set => _controller = value; }
        public MBSectionCLIQCylinderGroups CLIQCylinderGroups { get => _cLIQCylinderGroups; set => _cLIQCylinderGroups = value; }
        public MBSectionEventsFileManagement EventsFileManagement { get => _eventsFileManagement; set => _eventsFileManagement = value; }

        /// <summary>
        /// Fills every section from the database for one system. The system's ID and number are
        /// copied onto this object first. Each section then reads by system.ID, except Controller,
        /// which receives the whole system model. The ExportBackup cancel check and one log line
        /// come before every section, so the last log entry names the section that was being read
        /// when a cancel or failure stopped the run.
        /// </summary>
        public void GetData(MBContext context, SystemData system)
        {
            ID = system.ID;
            SystemNumber = system.SystemNumber;

            // Every block has the same three steps: cancel check, log line, section read. Give any
            // new section the same shape so that it gets its own check and its own log entry.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportSystemData);
            // The cancel checks in this method use the ExportBackup task ID, while SaveData uses
            // ImportBackup, so each direction goes through its own progress task.
            SystemData.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportSystemCounters);
            SystemCounters.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportUsers);
            Users.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportPersons);
            Persons.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportCKeys);
            CKeys.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportKeyLines);
            KeyLines.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportMechanicalKeys);
            MechanicalKeys.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportKeyGroups);
            KeyGroups.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportElectronicKeys);
            ElectronicKeys.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportHandOuts);
            HandOuts.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportHandIns);
            HandIns.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportOverdueKeyNotifications);
            OverdueKeyNotifications.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportOverdueEmployeeNotifications);
            OverdueEmployeeNotifications.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportOverdueVisitorNotifications);
            OverdueVisitorNotifications.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportBackupReminderNotifications);
            BackupReminderNotifications.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportCylinders);
            Cylinders.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportCylinderGroups);
            CylinderGroups.GetData(context, system.ID);
            
            // CLIQ cylinder groups are read right after the plain cylinder groups, which matches
            // where SaveData writes them.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportCylinderGroups);
            CLIQCylinderGroups.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportJobs);
            Jobs.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportAccesses);
            Accesses.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportAuditTrailCylinders);
            AuditTrailCylinders.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportAuditTrailKeys);
            AuditTrailKeys.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportEventsImportCreation);
            EventsImportCreation.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportEventsStatusChange);
            EventsStatusChange.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportEventsAccessChange);
            EventsAccessChange.GetData(context, system.ID);

            // Security, CLIQ secure info and backwards information are read after the event
            // sections here. On import they are written only after the first LoadModels call.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportSecurity);
            Security.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportCLIQSecureInfo);
            CLIQSecureInfo.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportBackwardsInfo);
            BackwardsInfo.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportScheduleTemplates);
            ScheduleTemplates.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportRemotePDs);
            RemotePDs.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportEncryptedFirmwares);
            EncryptedFirmwares.GetData(context, system.ID);

            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportCylinderFirmwareUpgradeSessions);
            CylinderFirmwareUpgradeSessions.GetData(context, system.ID);

            // Controller receives the full system model rather than system.ID; it is the only call
            // of that kind in this method.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportController);
            Controller.GetData(context, system);
            
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _logManager.LogTechnical(S.MBSectionSystem.ExportEventsFileManagement);
            EventsFileManagement.GetData(context, system.ID);
        }

        /// <summary>
        /// Writes every section into the database for one imported system. SystemData is saved
        /// first, and the ID it holds afterwards becomes both context.NewSystemID and the system ID
        /// passed to every later section. stBase, currentSystem and numSystems only shape the
        /// progress text. mksToImport goes to SystemData and ScheduleTemplates, personPhotos goes
        /// to Persons, and header goes to Users. With the default empty stBase no progress text is
        /// set, but the cancel checks still run.
        /// </summary>
        public void SaveData(MBContext context, ObservableCollection<PersonPhoto> personPhotos, MBHeader header, string stBase = "", int currentSystem = 0, int numSystems = 0, string mksToImport = "")
        {
            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportSystemData]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // This must run first, because every later call reads SystemData.ID after this save.
            // The sections are therefore written under whatever value SystemData.ID holds once
            // this call returns.
            SystemData.SaveData(context, mksToImport);
            // Stores the same ID on the shared context before any other section is saved, so it is
            // already set for every later call that receives the context.
            context.NewSystemID = SystemData.ID;

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportSystemCounters]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // Counters are saved early and revisited by UpdateNextIDCounters near the end, after
            // every other section except Controller has been saved.
            SystemCounters.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportUsers]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // Users is the only section that receives the backup header.
            Users.SaveData(context, SystemData.ID, header);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportPersons]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // Persons receives the photo collection supplied by the caller and the system number
            // taken from the SystemData section just saved.
            Persons.SaveData(context, SystemData.ID, personPhotos, SystemData.SystemNumber);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportCKeys]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            CKeys.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportKeyLines]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            KeyLines.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportMechanicalKeys]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            MechanicalKeys.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportKeyGroups]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            KeyGroups.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportElectronicKeys]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            ElectronicKeys.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportHandOuts]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            HandOuts.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportHandIns]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            HandIns.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportOverdueKeyNotifications]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            OverdueKeyNotifications.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportOverdueEmployeeNotifications]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            OverdueEmployeeNotifications.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportOverdueVisitorNotifications]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            OverdueVisitorNotifications.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportBackupReminderNotifications]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            BackupReminderNotifications.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportCylinders]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            Cylinders.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportCylinderGroups]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            CylinderGroups.SaveData(context, SystemData.ID);
            
            // CLIQ cylinder groups get a cancel check but no step text of their own, so the
            // progress view still shows the cylinder groups step while they are saved.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            CLIQCylinderGroups.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportJobs]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            Jobs.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportAccesses]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            Accesses.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportAuditTrailCylinders]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            AuditTrailCylinders.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportAuditTrailKeys]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            AuditTrailKeys.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportEventsImportCreation]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            EventsImportCreation.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportEventsStatusChange]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            EventsStatusChange.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportEventsAccessChange]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            EventsAccessChange.SaveData(context, SystemData.ID);
            
            // Events file management is the last section before the first reset of the services.
            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportEventsFileManagement]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            EventsFileManagement.SaveData(context, SystemData.ID);

            // First reset of the in-memory services for this system. It comes after users,
            // persons, keys, cylinders, jobs, accesses, audit trails and events are saved, and
            // before Security, CLIQSecureInfo, BackwardsInfo, ScheduleTemplates, RemotePDs, the
            // firmware sections and Controller. Moving a section across this call changes whether
            // it is in the database when the services are first reset.
            LoadModels();

            // This second batch starts after the services have been reset once; the final
            // LoadModels call covers everything saved from here on.
            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportSecurity]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            Security.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportCLIQSecureInfo]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            CLIQSecureInfo.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportBackwardsInfo]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            BackwardsInfo.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportScheduleTemplates]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // ScheduleTemplates gets mksToImport, the same value that SystemData.SaveData received
            // at the start.
            ScheduleTemplates.SaveData(context, SystemData.ID, mksToImport);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportRemotePDs]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            RemotePDs.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportEncryptedFirmwares]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            EncryptedFirmwares.SaveData(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportCylinderFirmwareUpgradeSessions]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            CylinderFirmwareUpgradeSessions.SaveData(context, SystemData.ID);

            // Second visit to the counters. The progress text repeats the system counters step
            // while UpdateNextIDCounters runs against the new ID. This happens after all sections
            // except Controller are saved, so the counters are updated with those records already
            // written.
            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportSystemCounters]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            SystemCounters.UpdateNextIDCounters(context, SystemData.ID);

            UpdateBackupStep(stBase, currentSystem, numSystems, _languageManager[S.MBSectionSystem.ImportController]);
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportBackup);
            // Controller is saved last and receives the SystemData section itself instead of its
            // ID.
            Controller.SaveData(context, SystemData);

            // Second reset, so the services also take in the sections saved after the first reset,
            // including Controller.
            LoadModels();
        }

        /// <summary>
        /// Sets the import task's progress view to a header built from stBase plus a step text.
        /// currentSystem is zero-based and shown one-based, and numSystems is shown as given. A
        /// null stBase is not treated like an empty one: it passes the check and reaches
        /// string.Format, which throws ArgumentNullException for a null format.
        /// </summary>
        private void UpdateBackupStep(string stBase, int currentSystem, int numSystems, string text)
        {
            if (stBase != "")
            {
                // Worked example: with stBase "{0}/{1}", currentSystem 1 and numSystems 3, the
                // header reads "2/3". With the defaults, where stBase is empty, this line is
                // skipped and no text is set.
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportBackup, string.Format(stBase, currentSystem + 1, numSystems), text);
            }
        }

        /// <summary>
        /// Calls Reset with SystemData.ID on each system-scoped service, and KeySelected on the two
        /// hand-in and hand-out key list services, which take no ID. Unlike the three manager
        /// services above, these are looked up through ServiceLocator on every call rather than
        /// cached. SaveData calls this method once mid-import and once at the end.
        /// </summary>
        private void LoadModels()
        {
            ServiceLocator.Current.GetService<IUsersService>().Reset(SystemData.ID);
   
            ServiceLocator.Current.GetService<ICKeysService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<ICKeyTasksService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IPersonsService>().Reset(SystemData.ID);

            // Some Reset calls pass false as a second argument and others pass only the ID. Keep
            // each service's form as it is when adding or moving a call.
            ServiceLocator.Current.GetService<ICylindersService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<ICylinderGroupsService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<ICylinderListService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IKeyListService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IKeysInPossessionListService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IDynamicKeyJobsService>().Reset(SystemData.ID);

            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IAccessesService>().Reset(SystemData.ID, false);

            ServiceLocator.Current.GetService<IHandOutsService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IHandInsService>().Reset(SystemData.ID);
            // These two key list services are not reset by ID. KeySelected is called on them right
            // after the hand-out and hand-in services have been reset.
            ServiceLocator.Current.GetService<IKeyListHandInService>().KeySelected();
            ServiceLocator.Current.GetService<IKeyListHandOutService>().KeySelected();

            ServiceLocator.Current.GetService<IAuditTrailCylindersService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IAuditTrailKeysService>().Reset(SystemData.ID);

            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IEventsImportCreationService>().Reset(SystemData.ID, false);
            ServiceLocator.Current.GetService<IEventsStatusChangeService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<IEventsAccessChangeService>().Reset(SystemData.ID);
            // The firmware upgrade session and session item services are reset last, after the
            // notification and event services.
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>().Reset(SystemData.ID);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>().Reset(SystemData.ID);
        }
    }
}
