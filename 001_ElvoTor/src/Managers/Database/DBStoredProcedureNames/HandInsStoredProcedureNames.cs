using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// Procedure names for hand-ins. There is no update procedure, and deletion happens only per
    /// system.
    /// </summary>
    public class HandInsStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandInsStoredProcedureNames(string schema) : base(schema)
        {
        }

        public string GetHandInsBySystem => Schema + "Get_HandIns_BySystem";
        public string CreateHandIn => Schema + "Create_HandIn";
        public string DeleteHandInsBySystem => Schema + "Delete_HandIns_BySystem";
        /// <summary>
        /// Fetches a single hand-in by its ID, alongside the per-system listing.
        /// </summary>
        public string GetHandInByID => Schema + "Get_HandIn_ByID";
	}
}
