namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Language keys used by MBSectionSystem; each key is its own name.
    /// </summary>
    public static class S
    {
        public static class MBSectionSystem
        {
            public const string ExportAccesses = nameof(ExportAccesses);
            public const string ExportAuditTrailCylinders = nameof(ExportAuditTrailCylinders);
            public const string ExportAuditTrailKeys = nameof(ExportAuditTrailKeys);
            public const string ExportBackupReminderNotifications = nameof(ExportBackupReminderNotifications);
            public const string ExportBackwardsInfo = nameof(ExportBackwardsInfo);
            public const string ExportCKeys = nameof(ExportCKeys);
            public const string ExportCLIQSecureInfo = nameof(ExportCLIQSecureInfo);
            public const string ExportController = nameof(ExportController);
            public const string ExportCylinderFirmwareUpgradeSessions = nameof(ExportCylinderFirmwareUpgradeSessions);
            public const string ExportCylinderGroups = nameof(ExportCylinderGroups);
            public const string ExportCylinders = nameof(ExportCylinders);
            public const string ExportElectronicKeys = nameof(ExportElectronicKeys);
            public const string ExportEncryptedFirmwares = nameof(ExportEncryptedFirmwares);
            public const string ExportEventsAccessChange = nameof(ExportEventsAccessChange);
            public const string ExportEventsFileManagement = nameof(ExportEventsFileManagement);
            public const string ExportEventsImportCreation = nameof(ExportEventsImportCreation);
            public const string ExportEventsStatusChange = nameof(ExportEventsStatusChange);
            public const string ExportHandIns = nameof(ExportHandIns);
            public const string ExportHandOuts = nameof(ExportHandOuts);
            public const string ExportJobs = nameof(ExportJobs);
            public const string ExportKeyGroups = nameof(ExportKeyGroups);
            public const string ExportKeyLines = nameof(ExportKeyLines);
            public const string ExportMechanicalKeys = nameof(ExportMechanicalKeys);
            public const string ExportOverdueEmployeeNotifications = nameof(ExportOverdueEmployeeNotifications);
            public const string ExportOverdueKeyNotifications = nameof(ExportOverdueKeyNotifications);
            public const string ExportOverdueVisitorNotifications = nameof(ExportOverdueVisitorNotifications);
            public const string ExportPersons = nameof(ExportPersons);
            public const string ExportRemotePDs = nameof(ExportRemotePDs);
            public const string ExportScheduleTemplates = nameof(ExportScheduleTemplates);
            public const string ExportSecurity = nameof(ExportSecurity);
            public const string ExportSystemCounters = nameof(ExportSystemCounters);
            public const string ExportSystemData = nameof(ExportSystemData);
            public const string ExportUsers = nameof(ExportUsers);
            public const string ImportAccesses = nameof(ImportAccesses);
            public const string ImportAuditTrailCylinders = nameof(ImportAuditTrailCylinders);
            public const string ImportAuditTrailKeys = nameof(ImportAuditTrailKeys);
            public const string ImportBackupReminderNotifications = nameof(ImportBackupReminderNotifications);
            public const string ImportBackwardsInfo = nameof(ImportBackwardsInfo);
            public const string ImportCKeys = nameof(ImportCKeys);
            public const string ImportCLIQSecureInfo = nameof(ImportCLIQSecureInfo);
            public const string ImportController = nameof(ImportController);
            public const string ImportCylinderFirmwareUpgradeSessions = nameof(ImportCylinderFirmwareUpgradeSessions);
            public const string ImportCylinderGroups = nameof(ImportCylinderGroups);
            public const string ImportCylinders = nameof(ImportCylinders);
            public const string ImportElectronicKeys = nameof(ImportElectronicKeys);
            public const string ImportEncryptedFirmwares = nameof(ImportEncryptedFirmwares);
            public const string ImportEventsAccessChange = nameof(ImportEventsAccessChange);
            public const string ImportEventsFileManagement = nameof(ImportEventsFileManagement);
            public const string ImportEventsImportCreation = nameof(ImportEventsImportCreation);
            public const string ImportEventsStatusChange = nameof(ImportEventsStatusChange);
            public const string ImportHandIns = nameof(ImportHandIns);
            public const string ImportHandOuts = nameof(ImportHandOuts);
            public const string ImportJobs = nameof(ImportJobs);
            public const string ImportKeyGroups = nameof(ImportKeyGroups);
            public const string ImportKeyLines = nameof(ImportKeyLines);
            public const string ImportMechanicalKeys = nameof(ImportMechanicalKeys);
            public const string ImportOverdueEmployeeNotifications = nameof(ImportOverdueEmployeeNotifications);
            public const string ImportOverdueKeyNotifications = nameof(ImportOverdueKeyNotifications);
            public const string ImportOverdueVisitorNotifications = nameof(ImportOverdueVisitorNotifications);
            public const string ImportPersons = nameof(ImportPersons);
            public const string ImportRemotePDs = nameof(ImportRemotePDs);
            public const string ImportScheduleTemplates = nameof(ImportScheduleTemplates);
            public const string ImportSecurity = nameof(ImportSecurity);
            public const string ImportSystemCounters = nameof(ImportSystemCounters);
            public const string ImportSystemData = nameof(ImportSystemData);
            public const string ImportUsers = nameof(ImportUsers);
        }
    }
}
