namespace ElvoTor.Utils.Logging.Constants
{
    /// <summary>
    /// Language keys of the file dialog texts.
    /// </summary>
    public static class LogMessages
    {
        public const string FileDialog_Defaults_ExportELSFilter_87B = "FileDialog_Defaults_ExportELSFilter_87B";
        public const string FileDialog_Defaults_ExportELSFilter_87C = "FileDialog_Defaults_ExportELSFilter_87C";
        public const string FileDialog_Defaults_ExportELSOrXMLFilter_87A = "FileDialog_Defaults_ExportELSOrXMLFilter_87A";
        public const string FileDialog_Defaults_ImportJPGOrPNGFilter_87G = "FileDialog_Defaults_ImportJPGOrPNGFilter_87G";
        public const string FileDialog_Defaults_ImportLicenseFilter_87D = "FileDialog_Defaults_ImportLicenseFilter_87D";
        public const string FileDialog_Defaults_OpenFileTitle_088 = "FileDialog_Defaults_OpenFileTitle_088";
        public const string FileDialog_Defaults_OpenFirstFileTitle_089 = "FileDialog_Defaults_OpenFirstFileTitle_089";
        public const string FileDialog_Defaults_OpenImageDialogTitle_090B = "FileDialog_Defaults_OpenImageDialogTitle_090B";
        public const string FileDialog_Defaults_OpenLicenseDialogTitle_093 = "FileDialog_Defaults_OpenLicenseDialogTitle_093";
        public const string FileDialog_Defaults_SaveCSVFilter_87K = "FileDialog_Defaults_SaveCSVFilter_87K";
        public const string FileDialog_Defaults_SaveConfigFileFilter_87L = "FileDialog_Defaults_SaveConfigFileFilter_87L";
        public const string FileDialog_Defaults_SaveExcelFilter_87J = "FileDialog_Defaults_SaveExcelFilter_87J";
        public const string FileDialog_Defaults_SaveFileDialogTitle_091 = "FileDialog_Defaults_SaveFileDialogTitle_091";
        public const string FileDialog_Defaults_SaveFullManagerBackup_87E = "FileDialog_Defaults_SaveFullManagerBackup_87E";
        public const string FileDialog_Defaults_SavePDFFilter_87I = "FileDialog_Defaults_SavePDFFilter_87I";
        public const string FileDialog_Defaults_SaveSysOrFullMgrBackup_87M = "FileDialog_Defaults_SaveSysOrFullMgrBackup_87M";
        public const string FileDialog_Defaults_SaveSystemManagerBackup_87F = "FileDialog_Defaults_SaveSystemManagerBackup_87F";
        public const string FileDialog_Defaults_SaveSystemXMLFilter_87H = "FileDialog_Defaults_SaveSystemXMLFilter_87H";
        public const string FileDialog_Defaults_SelectImageTitle_90A = "FileDialog_Defaults_SelectImageTitle_90A";
    }
}
