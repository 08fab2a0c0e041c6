namespace ElvoTor.ViewModels.Views.CKeys
{
    /// <summary>
    /// View IDs; each is its own name.
    /// </summary>
    public static class ViewNamesConstants
    {
        public const string ChangeCKeyPINView = "ChangeCKeyPINView";
    }
}
