namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Routine names are the schema plus a name starting with "User". The property names and
    /// routine names do not always match word for word, for example GetUserByID maps to
    /// "UserGetByUserID".
    /// </summary>
    public class UsersStoredProcedureNames : Base.StoredProcedureNamesBase
    {
        public UsersStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string GetUsersBySystem
        {
            get { return Schema + "UserGetBySystem"; }
        }

        public string CreateUser
        {
            get { return Schema + "UserCreate"; }
        }

        public string GetUserByID
        {
            get { return Schema + "UserGetByUserID"; }
        }

        public string UpdateUser
        {
            get { return Schema + "UserUpdate"; }
        }

        public string DeleteUserByID
        {
            get { return Schema + "UserDeleteByUserID"; }
        }

        public string DeleteUsersBySystem
        {
            get { return Schema + "UserDeleteBySystem"; }
        }

        /// <summary>
        /// The set and get password routines are separate names. Renaming one does not affect the
        /// other.
        /// </summary>
        public string SetPassword
        {
            get { return Schema + "UserSetPassword"; }
        }

        public string GetPassword
        {
            get { return Schema + "UserGetPassword"; }
        }

        public string SetUserRights
        {
            get { return Schema + "UserSetRights"; }
        }

        public string GetUserRights
        {
            get { return Schema + "UserGetRights"; }
        }
    }
}
