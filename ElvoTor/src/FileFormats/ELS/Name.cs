namespace ElvoTor.FileFormats.ELS
{
    /// <summary>
    /// Language keys used by SGUFIELSUpdateAdapter; each key is its own name.
    /// </summary>
    public static class Name
    {
        public const string ImportingProcessFailed = nameof(ImportingProcessFailed);
        public const string ProjectDataCKeys = nameof(ProjectDataCKeys);
        public const string ProjectDataCLIQSecurity = nameof(ProjectDataCLIQSecurity);
        public const string ProjectDataCylinders = nameof(ProjectDataCylinders);
        public const string ProjectDataElectronicKeys = nameof(ProjectDataElectronicKeys);
        public const string ProjectDataFinal = nameof(ProjectDataFinal);
        public const string ProjectDataKeyGroups = nameof(ProjectDataKeyGroups);
        public const string ProjectDataKeyLines = nameof(ProjectDataKeyLines);
        public const string ProjectDataKeyUsers = nameof(ProjectDataKeyUsers);
        public const string ProjectDataMechanicalKeys = nameof(ProjectDataMechanicalKeys);
        public const string ProjectDataRemotePDs = nameof(ProjectDataRemotePDs);
        public const string ProjectDataSystem = nameof(ProjectDataSystem);
        public const string ProjectDataSystemCounters = nameof(ProjectDataSystemCounters);
        public const string ThisProcessCannotBeCancelled = nameof(ThisProcessCannotBeCancelled);
        public const string UpdateCancelled = nameof(UpdateCancelled);
        public const string Updating = nameof(Updating);
        public const string UpdatingNow = nameof(UpdatingNow);
        public const string UpgradingBackwardsStorage = nameof(UpgradingBackwardsStorage);
    }
}
