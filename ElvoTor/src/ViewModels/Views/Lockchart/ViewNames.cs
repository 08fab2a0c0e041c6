namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// View IDs; each is its own name.
    /// </summary>
    public static class ViewNames
    {
        public const string ViewLockchartAutoFillAccesses = "ViewLockchartAutoFillAccesses";
    }
}
