namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Language keys used by SGUFIA2BCKeysAdapter, named by text group and number; each key is its own name.
    /// </summary>
    public static class LanguageTexts
    {
        public const string CKeys10 = nameof(CKeys10);
        public const string CKeys19 = nameof(CKeys19);
        public const string CKeys39 = nameof(CKeys39);
        public const string CKeys40 = nameof(CKeys40);
        public const string CKeys41 = nameof(CKeys41);
        public const string General50 = nameof(General50);
        public const string Systems10 = nameof(Systems10);
    }
}
