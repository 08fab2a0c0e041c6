namespace ElvoTor.Managers.Database.DBFieldNames
{
    /// <summary>
    /// Stored-procedure parameter names of the accesses records, as the accesses transceiver sends
    /// them.
    /// </summary>
    public static class AccessesFieldNames
    {
        public const string IDKEY = "@id_cylinder";
        public const string KEYTYPE = "@id_type";
        public const string FIRSTINDEX = "@first_index";
        public const string ACCESSES = "@access_data";
    }
}
