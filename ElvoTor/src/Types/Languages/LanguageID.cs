namespace ElvoTor.Types.Languages
{
    /// <summary>
    /// Language codes, as the language manager's IDLanguage gives them, and language keys used by
    /// the lockchart; each key is its own name.
    /// </summary>
    public static class LanguageID
    {
        public const string Spanish_Es = "es";
        public const string French_fr = "fr";
        public const string Portuguese_Pt = "pt";
        public const string Portuguese_Br_Pt = "pt-BR";
        public const string Danish_da = "da";
        public const string Italian_It = "it";
        public const string Dutch_Nl = "nl";

        public const string Imported_from_CLIQ_Remote_Stock_Info = nameof(Imported_from_CLIQ_Remote_Stock_Info);
        public const string Fixing_Accesses_Property = nameof(Fixing_Accesses_Property);
        public const string Done_Systems_Reloaded = nameof(Done_Systems_Reloaded);
    }
}
