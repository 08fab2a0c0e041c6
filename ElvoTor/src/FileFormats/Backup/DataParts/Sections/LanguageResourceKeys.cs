namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Language keys used by MBSectionPerson; each key is its own name.
    /// </summary>
    public static class LanguageResourceKeys
    {
        public const string PersonTitleMissText = nameof(PersonTitleMissText);
        public const string PersonTitleMissusText = nameof(PersonTitleMissusText);
        public const string PersonTitleMrText = nameof(PersonTitleMrText);
        public const string PersonTitleMrsText = nameof(PersonTitleMrsText);
        public const string PersonTitleMsText = nameof(PersonTitleMsText);
    }
}
