namespace ElvoTor.FileFormats.SGUFIEngine
{
    /// <summary>
    /// Language keys used by SGUFI; each key is its own name.
    /// </summary>
    public static class SprachIndex
    {
        public const string sidGeraetetausch_Meldung1 = nameof(sidGeraetetausch_Meldung1);
    }
}
