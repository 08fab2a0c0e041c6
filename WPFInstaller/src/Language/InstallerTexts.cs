namespace WPFInstaller.Language
{
    /// <summary>
    /// Texts shown when the database server set-up stops for a missing prerequisite or a restart.
    /// </summary>
    public static class InstallerTexts
    {
        public const string InstallSQLPreRequisiteErrorWarning = "A prerequisite of the database server is missing.";
        public const string InstallSQLPreRequisiteErrorCommand = "Enable the missing Windows features and run the set-up again.";
        public const string InstallSQLPreRequisiteError4 = "The set-up will now close.";
        public const string InstallSQLRebootErrorWarning = "The database server needs a restart of the computer.";
        public const string InstallSQLRebootError = "Please restart the computer.";
        public const string InstallSQLRebootError2 = "Then run the set-up again.";
        public const string InstallSQLRebootError3 = "A restart of the computer is pending.";
    }
}
