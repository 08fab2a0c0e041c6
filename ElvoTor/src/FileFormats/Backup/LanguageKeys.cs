namespace ElvoTor.FileFormats.Backup
{
    /// <summary>
    /// Language keys used by SMBImporter; each key is its own name.
    /// </summary>
    public static class LanguageKeys
    {
        public const string LoadingBackupParsingFile = nameof(LoadingBackupParsingFile);
        public const string LoadingBackupRestoring = nameof(LoadingBackupRestoring);
        public const string LoadingBackupWrongCkeyAANotAllowed = nameof(LoadingBackupWrongCkeyAANotAllowed);
        public const string LoadingBackupWrongCkeyMKSNotAllowed = nameof(LoadingBackupWrongCkeyMKSNotAllowed);
        public const string LoadingBackupWrongCkeyMaster = nameof(LoadingBackupWrongCkeyMaster);
        public const string TaskProgressRestoringBackup = nameof(TaskProgressRestoringBackup);
    }
}
