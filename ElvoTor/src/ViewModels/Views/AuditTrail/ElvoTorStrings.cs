namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class ElvoTorStrings
    {
        public static class AuditTrail
        {
            public const string CKeyType = "CKeyType";
            public const string ElectronicKeyType = "ElectronicKeyType";
            public const string ErrorLoadingAuditTrail = "ErrorLoadingAuditTrail";
            public const string ErrorLoadingElement = "ErrorLoadingElement";
            public const string PersonWithoutRelationName = "PersonWithoutRelationName";
        }
        public static class AuditTrailSwitch
        {
            public const string EnableAuditTrailContentA = "EnableAuditTrailContentA";
            public const string EnableAuditTrailContentAA = "EnableAuditTrailContentAA";
            public const string EnableAuditTrailContentAB = "EnableAuditTrailContentAB";
            public const string EnableAuditTrailContentBA = "EnableAuditTrailContentBA";
            public const string EnableAuditTrailContentBB = "EnableAuditTrailContentBB";
            public const string SwitchElectronicKeyAuditTrailErrorMessage = "SwitchElectronicKeyAuditTrailErrorMessage";
            public const string SwitchElectronicKeyAuditTrailSuccessMessage = "SwitchElectronicKeyAuditTrailSuccessMessage";
        }
    }
}
