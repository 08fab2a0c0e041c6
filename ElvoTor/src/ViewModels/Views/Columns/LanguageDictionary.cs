namespace ElvoTor.ViewModels.Views.Columns
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class LanguageDictionary
    {
        public static class Columns
        {
            public const string CannotGetColumns = "CannotGetColumns";
            public const string LockchartKeysUnType = "LockchartKeysUnType";
            public const string MinimumColumnRequired = "MinimumColumnRequired";
            public const string ResetColumns = "ResetColumns";
            public const string RestoredColumns = "RestoredColumns";
        }
    }
}
