namespace WPFInstaller.Language.Texts
{
    /// <summary>
    /// Texts of the database server steps.
    /// </summary>
    public static class SQLText
    {
        public const string Uninstalling = "Uninstalling the client and asking whether to remove the database instance.";
    }
}
