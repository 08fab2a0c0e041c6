namespace ElvoTor.Actions
{
    /// <summary>
    /// Dialog ids used by HandOutInTextTemplatesActions; each id is its own name.
    /// </summary>
    public static class Languages
    {
        public static class LanguageIds
        {
            public const string CLIQ_Local_Manager = nameof(CLIQ_Local_Manager);
        }
    }
}
