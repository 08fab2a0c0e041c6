namespace WPFInstaller.Language.Texts
{
    /// <summary>
    /// Texts of the installation steps, for the log and the message dialogs.
    /// </summary>
    public static class InstallationText
    {
        public const string ClientInstallation = "installation";
        public const string ClientUpdate = "update";
        public const string ClientInstalled = "The ";
        public const string ClientUninstalled = "The uninstallation of \"";
        public const string ClientFinishWithError = " finished with error code ";
        public const string ClientFilesCopied = "Set-up files copied.";
        public const string ClientUpdateProcessStarted = "Client update started.";
        public const string ProcessClientFinishError = " of the client finished with error code ";
        public const string ProcessClientFinishWithoutErrors = "Client set-up finished with code ";
        public const string ProcessClientUninstallFinishError = "Client uninstallation finished with error code ";
        public const string ProcessClientUninstallFinished = "Client uninstallation finished with code ";
        public const string CopyingConfigurationFiles = "Copying the configuration files.";
        public const string ExtractingRestorePackage = "Extracting the restore package.";
        public const string RestorePackageExtracted = "Restore package extracted.";
        public const string Installation32BitsCancelled = "Installation cancelled: 32-bit operating system.";
        public const string InstallationARMCancelled = "Installation cancelled: ARM processor.";
        public const string InstallationDotNetCancelled = "Installation cancelled: .NET Framework 4.8 was missing and has been installed.";
        public const string InstallationSO32BitsNoCompatible = "This program needs a 64-bit operating system.";
        public const string InstallationSOARMNoCompatible = "This program does not run on ARM processors.";
        public const string InstallationWindow10DOTNET = ".NET Framework 4.8 has been installed.";
        public const string InstallationWindow10DOTNET2 = "Please start the set-up again.";
        public const string InstallationFinalized = "Installation finished.";
        public const string InstallerCancelledEula = "Installation cancelled: licence agreement not accepted.";
        public const string InstallerChoosingNewPath = "Choosing the installation folder.";
        public const string InstallerChosenPath = "Installation folder: ";
        public const string InstallerError = "The set-up ended with an error.";
        public const string InstallerPathSelectionCancelled = "Installation folder selection cancelled.";
        public const string InstallerPathSelectionCancelledMessage = "No installation folder was selected. The installation has been cancelled.";
        public const string InstallerUninstalledMessage = "Previous version uninstalled.";
        public const string EulaAccepted = "Licence agreement accepted.";
        public const string EulaDenied = "The licence agreement was not accepted. The installation has been cancelled.";
        public const string ReadEula = "Showing the licence agreement.";
        public const string Uninstalling = "Uninstalling the database instance.";
        public const string UninstallingDatabase = "Uninstalling the database server.";
        public const string UninstallInstanceGUID = "Database instance packages removed.";
        public const string InstallingDatabase = "Installing the database instance.";
        public const string ConfiguringDatabaseInstance = "Configuring the database instance.";
        public const string DatabaseInstanceConfigured = "Database instance configured.";
        public const string ProcessDatabaseFinishCode = "Database instance set-up finished with error code ";
        public const string ProcessDatabaseFinishedCode = "Database instance set-up finished with code ";
        public const string RebootPending = ". A restart is pending.";
        public const string SqlInstalled = "The database server set-up finished with code ";
        public const string SqlInstallError = "The database server could not be installed.";
        public const string SqlInstallRestartTryAgain = "Please restart the computer and run the set-up again.";
        public const string SqlContinueInstall = "The installation cannot continue.";
        public const string SqlContinueInstallMaintenance = "Another database server set-up is running. Wait for it to end and try again.";
        public const string SqlRebootError = "Please restart the computer and try again.";
        public const string SqlUninstallSuccess = "The database server has been uninstalled.";
        public const string MSServerError = "A required Windows service could not be started.";
        public const string DBInstanceError = "The database instance could not be created.";
        public const string DBInstanceLangError = "The language of the database server does not match the language of Windows.";
        public const string DBInstanceLangError2 = "Install the database server in the language of Windows.";
        public const string DBFeaturesFail = "A database server feature could not be installed.";
        public const string DBFeaturesSolution = "Check the set-up log of the database server.";
    }
}
