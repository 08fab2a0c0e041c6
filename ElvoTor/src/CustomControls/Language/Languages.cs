namespace ElvoTor.CustomControls.Language
{
    /// <summary>
    /// Language keys used by the custom controls; each key is its own name.
    /// </summary>
    public static class Languages
    {
        public const string MAIN_CMB_LANG_SELECT = nameof(MAIN_CMB_LANG_SELECT);
    }
}
