namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class NameResource
    {
        public const string AccessDefault = "AccessDefault";
        public const string AccessMinus = "AccessMinus";
        public const string AccessPlus = "AccessPlus";
        public const string AccessesAutoFill_Title = "AccessesAutoFill_Title";
        public const string AccessesAutoFill_Title_DoubleSided = "AccessesAutoFill_Title_DoubleSided";
        public const string AccessesAutoFill_Title_Simple = "AccessesAutoFill_Title_Simple";
        public const string GiveAccessTo_SimpleText = "GiveAccessTo_SimpleText";
        public const string GiveAccessTo_SimpleTextWhenMechanicalCylinders = "GiveAccessTo_SimpleTextWhenMechanicalCylinders";
    }
}
