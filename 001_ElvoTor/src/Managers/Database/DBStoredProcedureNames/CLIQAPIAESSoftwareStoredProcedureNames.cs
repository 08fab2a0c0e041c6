using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// The routine names here carry no entity word, so the schema alone tells them apart. "Get" in
    /// this schema is a different routine from a "Get" in another schema.
    /// </summary>
    public class CLIQAPIAESSoftwareStoredProcedureNames : StoredProcedureNamesBase
    {
        public CLIQAPIAESSoftwareStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string GetSoftware
        {
            get { return Schema + "Get"; }
        }

        public string CreateSoftware
        {
            get { return Schema + "Create"; }
        }

        public string DeleteSoftwareBySystem
        {
            get { return Schema + "DeleteBySystem"; }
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
