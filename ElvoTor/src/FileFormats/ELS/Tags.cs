namespace ElvoTor.FileFormats.ELS
{
    /// <summary>
    /// Language keys used by SGUFIELSSaveAdapter; each key is its own name.
    /// </summary>
    public static class Tags
    {
        public const string BUILDING_EUROPEAN_LOCKING_SYSTEM = nameof(BUILDING_EUROPEAN_LOCKING_SYSTEM);
        public const string CLING_SEPARATOR = nameof(CLING_SEPARATOR);
        public const string ERROR_IMPORTING_DATA = nameof(ERROR_IMPORTING_DATA);
        public const string ERROR_ROLLING_BACK_CHANGES = nameof(ERROR_ROLLING_BACK_CHANGES);
        public const string EXECUTING_ROLLBACK = nameof(EXECUTING_ROLLBACK);
        public const string FINALIZING = nameof(FINALIZING);
        public const string IMPORT_CANCELED = nameof(IMPORT_CANCELED);
        public const string OF_PLACEHOLDER = nameof(OF_PLACEHOLDER);
        public const string SAVING_ACCESSES = nameof(SAVING_ACCESSES);
        public const string SAVING_BRISANIA_SECURITY = nameof(SAVING_BRISANIA_SECURITY);
        public const string SAVING_CKEYS = nameof(SAVING_CKEYS);
        public const string SAVING_CYLINDERS = nameof(SAVING_CYLINDERS);
        public const string SAVING_DOCUMENT_AND_TAGS = nameof(SAVING_DOCUMENT_AND_TAGS);
        public const string SAVING_ELECTRONIC_KEYS = nameof(SAVING_ELECTRONIC_KEYS);
        public const string SAVING_ENCRYPTED_PAST_BRISANIA_FIRMWARES = nameof(SAVING_ENCRYPTED_PAST_BRISANIA_FIRMWARES);
        public const string SAVING_KEYS_LINES = nameof(SAVING_KEYS_LINES);
        public const string SAVING_KEY_GROUPS = nameof(SAVING_KEY_GROUPS);
        public const string SAVING_MECHANICAL_KEYS = nameof(SAVING_MECHANICAL_KEYS);
        public const string SAVING_REMOTE_PD = nameof(SAVING_REMOTE_PD);
        public const string SAVING_SYSTEM = nameof(SAVING_SYSTEM);
        public const string SAVING_SYSTEM_COUNTERS = nameof(SAVING_SYSTEM_COUNTERS);
        public const string SETTING_UP = nameof(SETTING_UP);
        public const string SYSTEM = nameof(SYSTEM);
        public const string SYSTEM_MANAGEMENT = nameof(SYSTEM_MANAGEMENT);
    }
}
