namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Settings the stored-procedure names are built from.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Database schema that prefixes the procedure names ("dbo" gives "dbo.CKeyGetByID").
        /// </summary>
        public static string Schema = "dbo";
    }
}
