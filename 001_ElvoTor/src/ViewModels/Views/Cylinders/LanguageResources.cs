namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class LanguageResources
    {
        public const string VM_CopyEAccess_Header = "VM_CopyEAccess_Header";
    }
}
