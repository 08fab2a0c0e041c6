namespace WPFInstaller.Views.General
{
    /// <summary>
    /// Identifiers of the views that the program opens.
    /// </summary>
    public static class ViewsConstants
    {
        public const string View_ViewMain = "ViewMain";
    }
}
