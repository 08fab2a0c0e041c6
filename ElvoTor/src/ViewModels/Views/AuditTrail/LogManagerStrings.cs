namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Log texts' language keys; each key is its own name.
    /// </summary>
    public static class LogManagerStrings
    {
        public static class AuditTrail
        {
            public const string SwitchElectronicKeyAuditTrail = "SwitchElectronicKeyAuditTrail";
        }
    }
}
