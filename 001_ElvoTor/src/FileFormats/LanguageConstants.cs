namespace ElvoTor.FileFormats
{
    /// <summary>
    /// Language keys used by MBSectionSystems, FMBExporter, SMBExporter, SGUFIELSCylindersAdapter; each key is its own name.
    /// </summary>
    public static class LanguageConstants
    {
        public const string A = nameof(A);
        public const string B = nameof(B);
        public const string CancelBackupExport = nameof(CancelBackupExport);
        public const string CollectingSystemsFormat = nameof(CollectingSystemsFormat);
        public const string ElectronicProducts = nameof(ElectronicProducts);
        public const string Encrypting = nameof(Encrypting);
        public const string ExportingBackup = nameof(ExportingBackup);
        public const string FC = nameof(FC);
        public const string GettingSystemData = nameof(GettingSystemData);
        public const string Group = nameof(Group);
        public const string ID = nameof(ID);
        public const string ImportingSystemsFormat = nameof(ImportingSystemsFormat);
        public const string Mode = nameof(Mode);
        public const string Saving = nameof(Saving);
        public const string Time = nameof(Time);
        public const string UID = nameof(UID);
        public const string Wait = nameof(Wait);
    }
}
