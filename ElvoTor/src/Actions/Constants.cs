namespace ElvoTor.Actions
{
    /// <summary>
    /// Backup file name parts used by BackupActions.
    /// </summary>
    public static class Constants
    {
        public const string DatetimeFormatText = "{0:0000}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}";
        public const string FMBextension = ".fmb";
        public const string SMBextension = ".smb";
    }
}
