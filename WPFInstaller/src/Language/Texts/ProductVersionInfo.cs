namespace WPFInstaller.Language.Texts
{
    /// <summary>
    /// Actions of the client set-up and the folders the database server set-up writes to.
    /// </summary>
    public static class ProductVersionInfo
    {
        public const string Installing = "Installing";
        public const string Uninstalling = "Uninstalling";
        public const string ExploringInstancePath32Bits = @"C:\Program Files\Microsoft SQL Server\160\Setup Bootstrap\Log";
        public const string SetupBootstrapPatchFolder32x86 = @"C:\Program Files\Microsoft SQL Server\160\Setup Bootstrap";
    }
}
