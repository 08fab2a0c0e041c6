namespace WPFInstaller.Properties
{
    /// <summary>
    /// Texts of the database server checks.
    /// </summary>
    public static class Resources
    {
        public const string pnl_preinstallation_insufficient_privileges = "The set-up needs administrator rights.";
        public const string sql_instance_not_turned_off = "The database server could not be stopped.";
        public const string sql_instance_not_turned_on = "The database server could not be started.";
    }

    /// <summary>
    /// Texts of the start checks.
    /// </summary>
    public static class Languages
    {
        public const string CloseInstance = "The set-up is already running.";
        public const string CloseManagerTool = "Please close ElvoTor before running the set-up.";
    }

    /// <summary>
    /// Product names and texts of the main view.
    /// </summary>
    public static class Messages
    {
        public const string ProductVersion = "ElvoTor";
        public const string ProductVersionInstallPoint = "ElvoTor Manager";
        public const string ProductCode = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string GarretraInstaller_LogNoPreviousInstalled = "No previous version installed.";
        public const string LogCheckInstalledAndNewVersions = "Checking the installed and the new version.";
        public const string OpenFileDialogMessage = "Select the licence file";
    }
}
