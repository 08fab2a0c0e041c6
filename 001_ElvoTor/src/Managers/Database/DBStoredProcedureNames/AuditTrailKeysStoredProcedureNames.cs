using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for key audit trails. Some names are shared with the cylinder class, so the
	/// schema prefix is what keeps the two classes apart.
	/// </summary>
	public class AuditTrailKeysStoredProcedureNames : StoredProcedureNamesBase
	{
		public AuditTrailKeysStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetAuditTrailBySystem => Schema + "Get_AuditTrail_BySystem";
        public string GetAuditTrailByKey => Schema + "Get_AuditTrail_ByKey";
        /// <summary>
        /// Returns only the latest audit trail timestamp for a key, not the full trail.
        /// </summary>
        public string GetLatestAuditTrailDatetimeByKey => Schema + "Get_LatestAuditTrailDatetime_ByKey";

        public string CreateAuditTrailItem => Schema + "Create_AuditTrailItem";

        public string DeleteKeyAuditTrail => Schema + "Delete_KeyAuditTrail";
        /// <summary>
        /// Deletes audit trail entries by datetime, separately from the per-key and per-system
        /// deletes.
        /// </summary>
        public string DeleteAuditTrailByDatetime => Schema + "Delete_AuditTrail_ByDatetime";
        public string DeleteAuditTrailBySystem => Schema + "Delete_AuditTrail_BySystem";
    }
}
