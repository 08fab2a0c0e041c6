namespace ElvoTor.Managers.DBUpdates.Utils
{
    /// <summary>
    /// Names of the tables the DB updates manager checks.
    /// </summary>
    public static class DBTableNames
    {
        public static class DBUpdates
        {
            public const string Table_DBUpdates = "DBUpdates";
        }
    }
}
