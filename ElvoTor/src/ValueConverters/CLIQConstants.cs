namespace ElvoTor.ValueConverters
{
    /// <summary>
    /// Language keys and control IDs of the value converters; each is its own name.
    /// </summary>
    public static class CLIQConstants
    {
        public static class CLIQMananger
        {
            public static class ValueConverters
            {
                public static class IMages
                {
                    public const string FF = "FF";
                    public const string TrimFirstElementDefault = "TrimFirstElementDefault";
                    public const string TrimFirstElementUnicode = "TrimFirstElementUnicode";
                }
            }
        }
        public static class ElvoTor
        {
            public static class ValueConverters
            {
                public static class Columns
                {
                    public const string ColumnsCheckedColumUnckeckedBrush = "ColumnsCheckedColumUnckeckedBrush";
                    public const string ColumnsCheckedColumnKeptBrush = "ColumnsCheckedColumnKeptBrush";
                    public const string ColumnsCheckedColumnMovableBrush = "ColumnsCheckedColumnMovableBrush";
                    public const string ColumnsCheckedColumnUnderDragBrush = "ColumnsCheckedColumnUnderDragBrush";
                }
                public static class MigrateImportRestore
                {
                    public const string CannotFindElectronicKeyLanguageKey = "CannotFindElectronicKeyLanguageKey";
                    public const string CannotFindElectronicProductLanguageKey = "CannotFindElectronicProductLanguageKey";
                    public const string CannotFindFirmwareLanguageKey = "CannotFindFirmwareLanguageKey";
                    public const string CannotFindKeyLineLanguageKey = "CannotFindKeyLineLanguageKey";
                    public const string CannotFindMechanicalLanguageKey = "CannotFindMechanicalLanguageKey";
                    public const string CannotFindPersonLanguageKey = "CannotFindPersonLanguageKey";
                    public const string E1KeyValidityFromToLanguageKey = "E1KeyValidityFromToLanguageKey";
                    public static class UIControlsIDs
                    {
                        public const string IssuesGridErrorsUIControlID = "IssuesGridErrorsUIControlID";
                        public const string IssuesGridWarningsUIControlID = "IssuesGridWarningsUIControlID";
                    }
                    public const string WrongValueLanguageKey = "WrongValueLanguageKey";
                }
            }
        }
    }
}
