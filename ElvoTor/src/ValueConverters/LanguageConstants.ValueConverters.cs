namespace ElvoTor
{
    /// <summary>
    /// Language keys of the value converters; each key is its own name.
    /// </summary>
    public static partial class LanguageConstants
    {
        public static class ElvoTor
        {
            public static class ValueConverters
            {
                public static class MigrateImportRestore
                {
                    public const string AccessLanguageKey = "AccessLanguageKey";
                    public const string CKeyGroupLanguageKey = "CKeyGroupLanguageKey";
                    public const string CyclinderLanguageKey = "CyclinderLanguageKey";
                    public const string ElectronicCKeyLanguageKey = "ElectronicCKeyLanguageKey";
                    public const string ElementSkippedLanguageKey = "ElementSkippedLanguageKey";
                    public const string FieldTruncatedLanguageKey = "FieldTruncatedLanguageKey";
                    public const string FirmwareLanguageKey = "FirmwareLanguageKey";
                    public const string HandOutLanguageKey = "HandOutLanguageKey";
                    public const string KeyLineLanguageKey = "KeyLineLanguageKey";
                    public const string MechanicalCKeyLanguageKey = "MechanicalCKeyLanguageKey";
                    public const string PersonLanguageKey = "PersonLanguageKey";
                    public const string RemotePDLanguageKey = "RemotePDLanguageKey";
                }
                public static class Splash
                {
                    public const string ApplyingDBupdatesLanguageKey = "ApplyingDBupdatesLanguageKey";
                    public const string CheckCliQConnectLanguageKey = "CheckCliQConnectLanguageKey";
                    public const string CheckDBUpdatesTableExistsLanguageKey = "CheckDBUpdatesTableExistsLanguageKey";
                    public const string CheckDatabaseExistsLanguageKey = "CheckDatabaseExistsLanguageKey";
                    public const string CheckServerExistsLanguageKey = "CheckServerExistsLanguageKey";
                    public const string CreateDBUpdatesTableLanguageKey = "CreateDBUpdatesTableLanguageKey";
                    public const string CreateNewDatabaseLanguageKey = "CreateNewDatabaseLanguageKey";
                    public const string LoadingDBUpdateLanguageKey = "LoadingDBUpdateLanguageKey";
                }
                public static class Users
                {
                    public const string StatusActiveLanguageKey = "StatusActiveLanguageKey";
                    public const string StatusInactiveLanguageKey = "StatusInactiveLanguageKey";
                    public const string StillDepositedLanguageKey = "StillDepositedLanguageKey";
                }
            }
        }
    }
}
