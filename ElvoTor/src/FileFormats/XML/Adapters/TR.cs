namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Language keys used by XMLRemotePDsAdapter; each key is its own name.
    /// </summary>
    public static class TR
    {
        public const string ImportIssueNumberFields = nameof(ImportIssueNumberFields);
    }
}
