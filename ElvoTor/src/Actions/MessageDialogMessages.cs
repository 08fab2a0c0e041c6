namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by BackupActions; each key is its own name.
    /// </summary>
    public static class MessageDialogMessages
    {
        public const string AACompanyIsDifferentAndAccountedSystemKeyCannotBeUsedInThisStation = nameof(AACompanyIsDifferentAndAccountedSystemKeyCannotBeUsedInThisStation);
        public const string BackupCancelled = nameof(BackupCancelled);
        public const string BackupError = nameof(BackupError);
        public const string BackupFileNotValid = nameof(BackupFileNotValid);
        public const string BackupOk = nameof(BackupOk);
        public const string ErrorTryingToInstallTheLicenseFile = nameof(ErrorTryingToInstallTheLicenseFile);
        public const string ImportInformatioSupportAccess = nameof(ImportInformatioSupportAccess);
        public const string It_is_not_possible_to_import_the_backup_due_to_license_expired = nameof(It_is_not_possible_to_import_the_backup_due_to_license_expired);
        public const string KeyNotValidToRestoreThisBackup = nameof(KeyNotValidToRestoreThisBackup);
        public const string LicenseIsExpiredRenewItAndProceed = nameof(LicenseIsExpiredRenewItAndProceed);
        public const string LicenseIsNotValidToLicensingCLM = nameof(LicenseIsNotValidToLicensingCLM);
        public const string OriginalMasterCKeyWasNotDetected = nameof(OriginalMasterCKeyWasNotDetected);
        public const string RestoreError = nameof(RestoreError);
        public const string RestoreOk = nameof(RestoreOk);
        public const string SystemBackupCancelled = nameof(SystemBackupCancelled);
        public const string SystemBackupError = nameof(SystemBackupError);
        public const string SystemBackupOk = nameof(SystemBackupOk);
        public const string SystemRestoreOk = nameof(SystemRestoreOk);
        public const string TheApplicationWillBeClosedDueToMigrationImportRestoreBackup = nameof(TheApplicationWillBeClosedDueToMigrationImportRestoreBackup);
        public const string TheApplicationWillBeClosedDueToMigrationImportRestoreBackupCollump2 = nameof(TheApplicationWillBeClosedDueToMigrationImportRestoreBackupCollump2);
        public const string TheMasterCKeyIsNotForThisSystem = nameof(TheMasterCKeyIsNotForThisSystem);
        public const string UseOtherModeToImportBackup = nameof(UseOtherModeToImportBackup);
    }
}
