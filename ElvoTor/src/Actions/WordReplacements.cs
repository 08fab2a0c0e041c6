namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by BackupActions; each key is its own name.
    /// </summary>
    public static class WordReplacements
    {
        public const string WordFullDatabaseName = nameof(WordFullDatabaseName);
        public const string WordSystemNumber = nameof(WordSystemNumber);
    }
}
