namespace WPFInstaller.Helpers.Resources
{
    /// <summary>
    /// Names, paths, registry keys and command-line arguments that the set-up uses. Relative paths
    /// are taken from the set-up's own folder.
    /// </summary>
    public static class Constants
    {
        #region Views

        public const string VIEW_EULA = "ViewEULA";
        public const string VIEW_EULALANGUAGE = "ViewEULALanguageSelector";
        public const string VIEW_SELECT_INSTALL_LOCATION = "ViewSelectInstallLocation";
        public const string VIEW_UNINSTALLOPTIONS = "ViewUninstallOptions";

        #endregion

        #region Client

        public const string CLIENT_APPLICATION_NAME = "ElvoTor";
        public const string CLIENT_OLD_APPLICATION_NAME = "ElvoTor Manager";
        public const string CLIENT_TITLE_MSG = "ElvoTor\"";
        public const string CLIENT_MAINTENANCE_EXE = "ElvoTor.msi";
        public const string CLIENT_UNINSTALL_ARGS = " /qb";
        public const string CLIENT_INSTALLED_PATH_KEY = " /qb INSTALLFOLDER=\"";
        public const string CLIENT_BACKUP_FOLDER_NAME = "Setup";
        public const string ProcessEDCManager = "EDCManager";
        public const string eLBDX_WITHOUT_EULA = "1.0.0";

        #endregion

        #region Windows and msiexec

        public const string ADMINISTRATOR_VERB = "runas";
        public const string WINDOWS10 = "Windows 10";
        public const string WINDOWS11 = "Windows 11";
        public const string MSIEXEC_FILE_PATH = @"C:\Windows\System32\msiexec.exe";
        public const string MSIEXEC_INSTALL_OPTION = "/i ";
        public const string MSIEXEC_UNINSTALL_OPTION = "/x ";
        public const string UNINSTALL_REGISTRY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string APPLICATIONS_REGISTRY_PATH = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string UNINSTALL_REGISTRY_PATH_DELETE_RECURSIVE = "/x ";
        public const string REG_UTILITY_FORCE_EXECUTION = " /qn";
        public const string REG_UTILITY_FORCE_EXECUTION2 = " /qn /norestart";
        public const string PRODUCT_VERSION_SEPARATOR = "_";
        public const string PRODUCT_VERSION_NUMBER_SEPARATOR = ",";
        public const string PRODUCT_VERSION_NUMBER_PREFIX = "Version=";
        public const string FOLDER_DELIMITERS = "/";
        public const string BACKWARD_FOLDER_DELIMITERS = @"\";
        public const string NETFRAMEWORK_VERSION_PATH = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        public const string NETFRAMEWORK_VERSION_KEYNAME = "Release";
        public const string DOTNET_INSTALLER_NAME = @"DotNet\ndp48-x86-x64-allos-enu.exe";
        public const string DOTNET_INSTALLER_ARGS = "/q /norestart";

        #endregion

        #region Database instance

        public const string INSTANCE_NAME = "TelerikBI";
        public const string INSTANCE_CONFIGURATION_ARGS_SUFFIX = " /qn REINSTALL=ALL";
        public const string SQLSERVER_USER_QUERY_PATH = @"Software\Microsoft\Microsoft SQL Server";
        public const string SQLSERVER_USER_FOLDER_PATH = @"C:\Program Files\Microsoft SQL Server";
        public const string SQLSERVER_USER_FOLDER_PATH_SHORT = @"C:\Program Files (x86)\Microsoft SQL Server";
        public const string SQLSERVER_DBINSTANCE_FOLDER_NAME = ".TELERIKBI";
        public const string SQLSERVER_DBINSTANCE32BITS_FOLDER_NAME = ".SQLEXPRESS";
        public const string SQL_INSTANCE_ARCH_PATH = @"NT AUTHORITY\NETWORK SERVICE";
        public const string SQL_LATEST_UNINSTALL_EXE = @"SQLServer\SETUP.EXE";
        public const string SQL_INSTANCE_INI_FILE = @"SQLServer\ConfigurationFile.ini";
        public const string SQL_INSTANCE_INI_FILE32 = @"SQLServer\ConfigurationFile32.ini";
        public const string SQL_UNINSTALL_EXE = @"SQLServer\SETUP.EXE";
        public const string SQL_UNINSTALL_ARGS = "/Q /ACTION=Uninstall /FEATURES=SQLEngine /INSTANCENAME=TelerikBI";
        public const string MICROSOFT_SQL_SERVER = "Microsoft SQL Server";
        public const string SQL_INSTAN_NAME_FILE = "*.instance";

        #endregion

        #region Restore package and configuration

        public const string RESTORE_FOLDER_NAME = "Restore";
        public const string RESTORE_PACKAGE_FILE = @"Restore\Restore.zip";
        public const string RESTORE_PACKAGE_FILE_NAME = @"\Restore.zip";
        public const string RESTORE_SETTINGS_FILE = @"Restore\RestoreSettings.xml";
        public const string RESTORE_SETTINGS_FILE_NAME = @"\RestoreSettings.xml";
        public const string CONFIGURATION_FOLDER_NAME = "Configuration";
        public const string CONFIGURATION_FILE = @"Configuration\Configuration.xml";
        public const string CONFIGURATION_FILE_NAME = @"\Configuration.xml";
        public const string CONFIGURATION_SETTINGS_FILE = @"Configuration\ConfigurationSettings.xml";
        public const string CONFIGURATION_SETTINGS_FILE_NAME = @"\ConfigurationSettings.xml";
        public const string CONFIGURATION_SOURCE_FOLDER = "Configuration";
        public const string CONFIGURATION_SOURCE_PATTERN = "*.config";
        public const string USER_CONFIGURATION_SOURCE_FILE = @"Configuration\UserConfiguration.xml";
        public const string USER_CONFIGURATION_FILE = "UserConfiguration.xml";
        public const string USER_CONFIGURATION_BACKUP_FILE = "UserConfiguration.bak";

        #endregion
    }
}
