namespace ElvoTor.Actions
{
    /// <summary>
    /// Dialog ids and language keys used by HandOutInTextTemplatesActions; each is its own name.
    /// </summary>
    public static class Languages
    {
        public const string DeleteHandOutInTextTemplate = nameof(DeleteHandOutInTextTemplate);

        public static class LanguageIds
        {
            public const string CLIQ_Local_Manager = nameof(CLIQ_Local_Manager);
        }
    }
}
