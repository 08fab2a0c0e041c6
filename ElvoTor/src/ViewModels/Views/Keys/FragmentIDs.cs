namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Fragment IDs; each is its own name.
    /// </summary>
    public static class FragmentIDs
    {
        public const string FragmentKeySchedule = "FragmentKeySchedule";
    }
}
