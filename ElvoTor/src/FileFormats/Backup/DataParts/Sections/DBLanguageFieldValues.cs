namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Language keys used by MBSectionAccesses; each key is its own name.
    /// </summary>
    public static class DBLanguageFieldValues
    {
        public static class LanguageFieldValues
        {
            public const string KeyGroups = nameof(KeyGroups);
            public const string Keys = nameof(Keys);
            public const string LevelElements = nameof(LevelElements);
        }
    }
}
