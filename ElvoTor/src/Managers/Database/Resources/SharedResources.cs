namespace ElvoTor.Managers.Database.Resources
{
    /// <summary>
    /// Values shared with the setup program.
    /// </summary>
    public static class SharedResources
    {
        /// <summary>
        /// Server name meaning the SQL Server on this machine.
        /// </summary>
        public const string SERVER_DB = "(local)";
    }
}
