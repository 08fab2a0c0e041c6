namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Language keys used by SGUFIA2BElectronicKeysAdapter; each key is its own name.
    /// </summary>
    public static class A2BUtils
    {
        public const string AdvancedScheduleString = nameof(AdvancedScheduleString);
        public const string ElectronicProductString = nameof(ElectronicProductString);
        public const string FCodeString = nameof(FCodeString);
        public const string GroupString = nameof(GroupString);
        public const string ProgrammingModeString = nameof(ProgrammingModeString);
        public const string SectionMemberString = nameof(SectionMemberString);
        public const string StandardScheduleString = nameof(StandardScheduleString);
        public const string UIDString = nameof(UIDString);
        public const string ValidityModeString = nameof(ValidityModeString);
    }
}
