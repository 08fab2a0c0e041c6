namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Routine names start with "System". Lookups by ID and by MKS are different routines.
    /// </summary>
    public class SystemsStoredProcedureNames : Base.StoredProcedureNamesBase
    {
        public SystemsStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        /// <summary>
        /// The schema is fixed at construction, so every name built here uses the same prefix.
        /// </summary>
        public string CountSystems
        {
            get { return Schema + "SystemCount"; }
        }

        public string GetSystems
        {
            get { return Schema + "SystemGet"; }
        }

        public string ExistsSystemByMKS
        {
            get { return Schema + "SystemExistsByMKS"; }
        }

        public string GetSystemVersionByMKS
        {
            get { return Schema + "SystemGetVersionByMKS"; }
        }

        public string GetSystemByID
        {
            get { return Schema + "SystemGetByID"; }
        }

        public string GetSystemByMKS
        {
            get { return Schema + "SystemGetByMKS"; }
        }

        public string CreateSystem
        {
            get { return Schema + "SystemCreate"; }
        }

        /// <summary>
        /// This is a separate routine from CreateSystem, and both names must exist on the server.
        /// </summary>
        public string CreateSystemExtended
        {
            get { return Schema + "SystemCreateExtended"; }
        }

        public string UpdateSystem
        {
            get { return Schema + "SystemUpdate"; }
        }

        public string DeleteSystem
        {
            get { return Schema + "SystemDelete"; }
        }
    }
}
