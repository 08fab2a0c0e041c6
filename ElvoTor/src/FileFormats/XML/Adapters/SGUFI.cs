namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Language keys used by XMLHandOutsAdapter, XMLPersonsAdapter; each key is its own name.
    /// </summary>
    public static class SGUFI
    {
        public static class Labels
        {
            public const string HandOutAdapter = nameof(HandOutAdapter);
            public const string PersonAdapter = nameof(PersonAdapter);
        }
    }
}
