namespace ElvoTor.UIModel.ViewProgressTasks
{
    /// <summary>
    /// View IDs of the progress views, one per task that shows progress.
    /// </summary>
    public static class ViewProgressTaskIDs
    {
        public const string ApplyDKChanges = "ApplyDKChanges";
        public const string AutofillAddDynamicKeyAccesses = "AutofillAddDynamicKeyAccesses";
        public const string AutofillChangingAccesses = "AutofillChangingAccesses";
        public const string CheckCertificates = "CheckCertificates";
        public const string CloseNodes = "CloseNodes";
        public const string CopyCylinderAuthorizations = "CopyCylinderAuthorizations";
        public const string CopyElectronicKey = "CopyElectronicKey";
        public const string CreateCylinderGroup = "CreateCylinderGroup";
        public const string CreateMultipleCylinders = "CreateMultipleCylinders";
        public const string CreateMultipleMechanicalKeys = "CreateMultipleMechanicalKeys";
        public const string DeleteCylinderElements = "DeleteCylinderElements";
        public const string DeleteCylinderGroupAccesses = "DeleteCylinderGroupAccesses";
        public const string DeleteCylinderJobs = "DeleteCylinderJobs";
        public const string DeleteKeyJobs = "DeleteKeyJobs";
        public const string DisableVirtualization = "DisableVirtualization";
        public const string EditingRemoteJobs = "EditingRemoteJobs";
        public const string ExportBackup = "ExportBackup";
        public const string ExportXML = "ExportXML";
        public const string FixAccesses = "FixAccesses";
        public const string FixingCylinderExternalIDs = "FixingCylinderExternalIDs";
        public const string GenerateConfigFile = "GenerateConfigFile";
        public const string GeneratingLockchartReport = "GeneratingLockchartReport";
        public const string GetControllerLogs = "GetControllerLogs";
        public const string GettingControllerInformation = "GettingControllerInformation";
        public const string ImportBackup = "ImportBackup";
        public const string ImportELS = "ImportELS";
        public const string ImportPersons = "ImportPersons";
        public const string LockController = "LockController";
        public const string LockingController = "LockingController";
        public const string MigrateA2B = "MigrateA2B";
        public const string OpenNodes = "OpenNodes";
        public const string PrintingDocument = "PrintingDocument";
        public const string ProgramKeyHandOut = "ProgramKeyHandOut";
        public const string ProgramKeySchedule = "ProgramKeySchedule";
        public const string ReadKeyAuditTrail = "ReadKeyAuditTrail";
        public const string ReceiveJobsFromController = "ReceiveJobsFromController";
        public const string ReceiveRevalidatedElectronicKeysFromController = "ReceiveRevalidatedElectronicKeysFromController";
        public const string ReceiveTasksFromCKey = "ReceiveTasksFromCKey";
        public const string ReceiveTasksFromLOTKey = "ReceiveTasksFromLOTKey";
        public const string RemakingCylinderPositions = "RemakingCylinderPositions";
        public const string RenewCertificates = "RenewCertificates";
        public const string ResettingController = "ResettingController";
        public const string RevalidateKeyReport = "RevalidateKeyReport";
        public const string RevalidatingKeysInController = "RevalidatingKeysInController";
        public const string RollBackSaveA2B = "RollBackSaveA2B";
        public const string RollBackSaveELS = "RollBackSaveELS";
        public const string RollBackSaveXML = "RollBackSaveXML";
        public const string SaveA2B = "SaveA2B";
        public const string SaveELS = "SaveELS";
        public const string SaveXML = "SaveXML";
        public const string ScanNetwork = "ScanNetwork";
        public const string ScanNetworkForController = "ScanNetworkForController";
        public const string SendAvailableWallPDsToController = "SendAvailableWallPDsToController";
        public const string SendJobsToController = "SendJobsToController";
        public const string SendLostKeysToController = "SendLostKeysToController";
        public const string SendTasksToCKey = "SendTasksToCKey";
        public const string SetElectronicKeyAsBroken = "SetElectronicKeyAsBroken";
        public const string SetElectronicKeyAsLost = "SetElectronicKeyAsLost";
        public const string SyncController = "SyncController";
        public const string SyncTime = "SyncTime";
        public const string UpdateControllerSoftware = "UpdateControllerSoftware";
        public const string UpdateCylinder = "UpdateCylinder";
        public const string UpdateCylinderGroup = "UpdateCylinderGroup";
        public const string UpdateDST = "UpdateDST";
        public const string UpdateELS = "UpdateELS";
        public const string UpdateXML = "UpdateXML";
        public const string UpdatingWallPDsParameters = "UpdatingWallPDsParameters";
        public const string UpgradeFirmware = "UpgradeFirmware";
        public const string UploadSecurityUpdate = "UploadSecurityUpdate";
    }
}
