namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Language keys used by SGUFIELSKeyGroupsAdapter; each key is its own name.
    /// </summary>
    public static class SGUFIElementType
    {
        public const string Group = nameof(Group);
    }
}
