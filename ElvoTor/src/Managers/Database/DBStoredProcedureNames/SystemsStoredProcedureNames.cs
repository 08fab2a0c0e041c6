/*
 * Supplies the qualified names of the system routines in one schema. Each routine name is
 * identical to its property name, so schema "dbo" makes CountSystems return "dbo.CountSystems".
 */
namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Lookups by ID and by MKS are different routines.
    /// </summary>
    public class SystemsStoredProcedureNames : Base.StoredProcedureNamesBase
    {
        public SystemsStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string CountSystems
        {
            get { return Schema + "CountSystems"; }
        }

        public string GetSystems
        {
            get { return Schema + "GetSystems"; }
        }

        /// <summary>
        /// The existence check, the version read and the full lookup by MKS are three separate
        /// routine names.
        /// </summary>
        public string ExistsSystemByMKS
        {
            get { return Schema + "ExistsSystemByMKS"; }
        }

        public string GetSystemVersionByMKS
        {
            get { return Schema + "GetSystemVersionByMKS"; }
        }

        public string GetSystemByID
        {
            get { return Schema + "GetSystemByID"; }
        }

        public string GetSystemByMKS
        {
            get { return Schema + "GetSystemByMKS"; }
        }

        public string CreateSystem
        {
            get { return Schema + "CreateSystem"; }
        }

        /// <summary>
        /// A routine of its own rather than a variant of CreateSystem, so renaming one name on the
        /// server leaves the other unchanged.
        /// </summary>
        public string CreateSystemExtended
        {
            get { return Schema + "CreateSystemExtended"; }
        }

        public string UpdateSystem
        {
            get { return Schema + "UpdateSystem"; }
        }

        /// <summary>
        /// Deletion has only this single routine name here, unlike the users schema, which has
        /// deletion by ID and by system.
        /// </summary>
        public string DeleteSystem
        {
            get { return Schema + "DeleteSystem"; }
        }
    }
}
