namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Language keys used by XMLFinalOperationsAdapter; each key is its own name.
    /// </summary>
    public static class StringTemplates
    {
        public const string Administrator = nameof(Administrator);
        public const string BusinessLoggerEmployeeAdded = nameof(BusinessLoggerEmployeeAdded);
        public const string BusinessLoggerHandInCKeyAltered = nameof(BusinessLoggerHandInCKeyAltered);
        public const string BusinessLoggerHandOutCKeyAltered = nameof(BusinessLoggerHandOutCKeyAltered);
        public const string BusinessLoggerUserAdded = nameof(BusinessLoggerUserAdded);
        public const string MasterCKeyImportedFromAnotherDatabase = nameof(MasterCKeyImportedFromAnotherDatabase);
        public const string SupervisorPasswordIsCreated = nameof(SupervisorPasswordIsCreated);
    }
}
