/*
 * Supplies the qualified names of the user routines in one schema. Each routine name equals its
 * property name after the schema prefix, so schema "usr" gives "usr.GetUserByID".
 */
namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Routine names are the schema plus the name of a procedure the user updates create.
    /// </summary>
    public class UsersStoredProcedureNames : Base.StoredProcedureNamesBase
    {
        public UsersStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string GetUsersBySystem
        {
            get { return Schema + "GetUsersBySystem"; }
        }

        public string CreateUser
        {
            get { return Schema + "CreateUser"; }
        }

        public string GetUserByID
        {
            get { return Schema + "GetUserByID"; }
        }

        public string UpdateUser
        {
            get { return Schema + "UpdateUser"; }
        }

        /// <summary>
        /// Deleting one user goes by ID, while DeleteUsersBySystem removes users by system; they
        /// are two distinct routines.
        /// </summary>
        public string DeleteUserByID
        {
            get { return Schema + "DeleteUserByID"; }
        }

        public string DeleteUsersBySystem
        {
            get { return Schema + "DeleteUsersBySystem"; }
        }

        /// <summary>
        /// Passwords and rights each have separate Set and Get routine names, so reads and writes
        /// call different procedures.
        /// </summary>
        public string SetPassword
        {
            get { return Schema + "SetPassword"; }
        }

        public string GetPassword
        {
            get { return Schema + "GetPassword"; }
        }

        public string SetUserRights
        {
            get { return Schema + "SetUserRights"; }
        }

        public string GetUserRights
        {
            get { return Schema + "GetUserRights"; }
        }
    }
}
