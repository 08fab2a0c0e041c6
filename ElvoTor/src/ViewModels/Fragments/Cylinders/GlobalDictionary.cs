namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class GlobalDictionary
    {
        public const string MSG_FILTERED_DATA = "MSG_FILTERED_DATA";
        public const string MSG_SELECTED_ITEMS_CYLINDERS_GROUP = "MSG_SELECTED_ITEMS_CYLINDERS_GROUP";
        public const string TOOLTIP_OPEN_NODES = "TOOLTIP_OPEN_NODES";
        public const string TOOLTIP_CLOSE_NODES = "TOOLTIP_CLOSE_NODES";
    }
}
