namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Language keys used by SGUFIA2BCompanyDataAdapter; each key is its own name.
    /// </summary>
    public static class StringID
    {
        public const string CompanyData_ReplaceQuestion = nameof(CompanyData_ReplaceQuestion);
    }
}
