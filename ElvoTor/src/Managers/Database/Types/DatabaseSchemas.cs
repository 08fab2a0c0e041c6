namespace ElvoTor.Managers.Database.Types
{
    /// <summary>
    /// Names of the database schemas, bracketed for use in SQL text.
    /// </summary>
    public static class DatabaseSchemas
    {
        public const string BackwardsStorage = "[backwardsStorage]";
    }
}
