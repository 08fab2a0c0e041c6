namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Each property returns the schema prefix plus a routine name, so "cKeys" turns into
    /// "cKeys.GetCKeyByID". A renamed routine on the server has to be renamed here as well.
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
            get { return Schema + "GetCKeyByCLIQIdentity"; }
        }

        public string GetCKeyByID
        {
            get { return Schema + "GetCKeyByID"; }
        }

        public string GetCKeysBySystem
        {
            get { return Schema + "GetCKeysBySystem"; }
        }

        public string CreateCKey
        {
            get { return Schema + "CreateCKey"; }
        }

        public string UpdateCKey
        {
            get { return Schema + "UpdateCKey"; }
        }

        public string DeleteCKeysBySystem
        {
            get { return Schema + "DeleteCKeysBySystem"; }
        }

        public string GetCKeysByUser
        {
            get { return Schema + "GetCKeysByUser"; }
        }

        public string GetCKeysBySystemAndUser
        {
            get { return Schema + "GetCKeysBySystemAndUser"; }
        }

        public string GetCKeysAssignedToUsersBySystem
        {
            get { return Schema + "GetCKeysAssignedToUsersBySystem"; }
        }

        public string CountCKeysByUser
        {
            get { return Schema + "CountCKeysByUser"; }
        }
    }
}
