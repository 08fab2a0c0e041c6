namespace ElvoTor.ViewModels.Views
{
    /// <summary>
    /// Texts and language keys of the views; each key is its own name.
    /// </summary>
    public static class Constants
    {
        public const string CYLINDERGROUP_PLACEHOLDER = "CYLINDERGROUP_PLACEHOLDER";
        public const string EMPTY_TEXT = "";
        public static class LanguageKeys
        {
            public const string LoadingKeyListFailed = "LoadingKeyListFailed";
        }
    }
}
