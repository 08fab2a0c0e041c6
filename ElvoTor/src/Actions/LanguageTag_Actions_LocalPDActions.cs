namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by LocalPDActions; each key is its own name.
    /// </summary>
    public static class LanguageTag_Actions_LocalPDActions
    {
        public const string NoPDDetected = nameof(NoPDDetected);
    }
}
