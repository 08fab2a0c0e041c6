namespace ElvoTor.Types.Views
{
    /// <summary>
    /// View identifiers the actions open dialogs under (the view manager keys its open views by
    /// them).
    /// </summary>
    public static class ViewName
    {
        public const string LICENSE_FEATURES = "ViewLicenseFeatures";
        public const string SCHEDULETEMPLATES_CARD = "ViewScheduleTemplateCard";
        public const string SCHEDULETEMPLATES_LIST_SELECT = "ViewSelectScheduleTemplateList";
        public const string ViewDocumentViewer = "ViewDocumentViewer";
    }
}
