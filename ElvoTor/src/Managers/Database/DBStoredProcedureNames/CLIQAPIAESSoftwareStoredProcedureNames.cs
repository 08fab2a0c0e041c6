using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// "Create" and "GetKPWD" carry no entity word, so the schema alone tells them apart; get and
    /// delete are the GetSoftware and DeleteSoftwareBySystem procedures of the same schema.
    /// </summary>
    public class CLIQAPIAESSoftwareStoredProcedureNames : StoredProcedureNamesBase
    {
        public CLIQAPIAESSoftwareStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string GetSoftware
        {
            get { return Schema + "GetSoftware"; }
        }

        public string CreateSoftware
        {
            get { return Schema + "Create"; }
        }

        public string DeleteSoftwareBySystem
        {
            get { return Schema + "DeleteSoftwareBySystem"; }
        }

        /// <summary>
        /// The name is used as it stands and must match the routine on the server exactly.
        /// </summary>
        public string GetKPWD
        {
            get { return Schema + "GetKPWD"; }
        }

    }
}
