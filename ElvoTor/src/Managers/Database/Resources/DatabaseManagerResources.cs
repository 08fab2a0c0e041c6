namespace ElvoTor.Managers.Database.Resources
{
    /// <summary>
    /// Parts of the SQL Server connection string the database manager puts together, and the
    /// default local server. The program runs commands on a connection whose earlier results it
    /// has not closed (the DB updates, IsDBUpdateApplied), so a connection allows several at once.
    /// </summary>
    public static class DatabaseManagerResources
    {
        public const string CONNECTION_DEFAULT_SERVER = @".\SQLEXPRESS";
        public const string CONNECTION_SERVER = "Data Source={0};";
        public const string CONNECTION_SERVER_AND_PORT = "Data Source={0},{1};";
        public const string CONNECTION_DATABASE_KEY = "Initial Catalog=";
        public const string CONNECTION_DATABASE_VALUE = "{0}";
        public const string CONNECTION_USERNAME = ";User ID={0}";
        public const string CONNECTION_PASSWORD = ";Password={0}";
        public const string CONNECTION_FIXED_SETTINGS = ";Persist Security Info=False;MultipleActiveResultSets=True";
        public const string CONNECTION_CONNECTION_TIMEOUT_2 = ";Connect Timeout=2";
    }
}
