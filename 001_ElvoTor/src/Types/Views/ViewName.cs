namespace ElvoTor.Types.Views
{
    /// <summary>
    /// Dialog ids used by the licence and schedule template actions; each id is its own name.
    /// </summary>
    public static class ViewName
    {
        public const string LICENSE_FEATURES = nameof(LICENSE_FEATURES);
        public const string SCHEDULETEMPLATES_CARD = nameof(SCHEDULETEMPLATES_CARD);
        public const string SCHEDULETEMPLATES_LIST_SELECT = nameof(SCHEDULETEMPLATES_LIST_SELECT);
    }
}
