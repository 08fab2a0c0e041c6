namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Each property returns the schema prefix plus a routine name, so "dbo" turns into
    /// "dbo.CKeyGetByID". A renamed routine on the server has to be renamed here as well.
    /// </summary>
    public class CKeysStoredProcedureNames : Base.StoredProcedureNamesBase
    {

        /// <summary>
        /// The schema is given without a trailing dot, because the base class adds the dot.
        /// </summary>
        public CKeysStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string GetCKeyByCLIQIdentity
        {
            get { return Schema + "CKeyGetByCLIQIdentity"; }
        }

        public string GetCKeyByID
        {
            get { return Schema + "CKeyGetByID"; }
        }

        public string GetCKeysBySystem
        {
            get { return Schema + "CKeyGetBySystem"; }
        }

        public string CreateCKey
        {
            get { return Schema + "CKeyCreate"; }
        }

        public string UpdateCKey
        {
            get { return Schema + "CKeyUpdate"; }
        }

        public string DeleteCKeysBySystem
        {
            get { return Schema + "CKeyDeleteBySystem"; }
        }

        public string GetCKeysByUser
        {
            get { return Schema + "CKeyGetByUser"; }
        }

        public string GetCKeysBySystemAndUser
        {
            get { return Schema + "CKeyGetBySystemAndUser"; }
        }

        public string GetCKeysAssignedToUsersBySystem
        {
            get { return Schema + "CKeyGetAssignedToUsersBySystem"; }
        }

        public string CountCKeysByUser
        {
            get { return Schema + "CKeyCountByUser"; }
        }
    }
}
