namespace ElvoTor.Managers.Database.DBFieldNames
{
    /// <summary>
    /// Stored-procedure parameter names for the system of a record.
    /// </summary>
    public static class SystemsFieldNames
    {
        public const string ID = "@id_system";
    }
}
