namespace ElvoTor.ViewModels.Views.Systems
{
    /// <summary>
    /// Technical log entries of the system list; each entry is its own name.
    /// </summary>
    public static class ErrorCodes
    {
        public const string NoFileNameProvided = nameof(NoFileNameProvided);
    }
}
