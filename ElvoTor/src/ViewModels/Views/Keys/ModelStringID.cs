namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class ModelStringID
    {
        public const string ElectronicKey_KeyScheduleModeAdvanced = "ElectronicKey_KeyScheduleModeAdvanced";
        public const string ElectronicKey_KeyScheduleModeStandard = "ElectronicKey_KeyScheduleModeStandard";
    }
}
