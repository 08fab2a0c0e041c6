namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by ElectronicKeyActions.CopyAndAuditTrailItems; each key is its own name.
    /// </summary>
    public static class LanguageResourcesIDs
    {
        public const string ESNotAuthenticatedGenericMessage = nameof(ESNotAuthenticatedGenericMessage);
        public const string ElectronicKeyNotAuthenticatedMessage = nameof(ElectronicKeyNotAuthenticatedMessage);
        public const string JobSentToControllerUpdateDynamicKeyValidityErroMessage = nameof(JobSentToControllerUpdateDynamicKeyValidityErroMessage);
        public const string MechanicalKeyValidityToAlways = nameof(MechanicalKeyValidityToAlways);
        public const string ReadKeyAuditTrailCancelledMessage = nameof(ReadKeyAuditTrailCancelledMessage);
        public const string ReadKeyAuditTrailCompleteSuccessMessage = nameof(ReadKeyAuditTrailCompleteSuccessMessage);
        public const string ReadKeyAuditTrailErrorMessage = nameof(ReadKeyAuditTrailErrorMessage);
        public const string SavingAuditTrailEventProgressMessage = nameof(SavingAuditTrailEventProgressMessage);
        public const string WritingElectronicKeyInformation = nameof(WritingElectronicKeyInformation);
    }
}
