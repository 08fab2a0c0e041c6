/*
 * Supplies key audit trail procedure names, all but one prefixed with the base Schema, so the same
 * text can reach procedures in another schema.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class AuditTrailKeysStoredProcedureNames : StoredProcedureNamesBase
	{
		public AuditTrailKeysStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetAuditTrailBySystem => Schema + "GetAuditTrailBySystem";
        public string GetAuditTrailByKey => Schema + "GetAuditTrailByKey";
        public string GetLatestAuditTrailDatetimeByKey => Schema + "GetLatestAuditTrailDatetimeByKey";

        public string CreateAuditTrailItem => Schema + "CreateAuditTrailItem";

        public string DeleteKeyAuditTrail => Schema + "DeleteKeyAuditTrail";
        public string DeleteAuditTrailByDatetime => Schema + "DeleteAuditTrailByDatetime";
        /// <summary>
        /// Fixed name that ignores the schema passed in; it differs from the cylinder class's fixed
        /// delete only in its table prefix.
        /// </summary>
        public string DeleteAuditTrailBySystem => "dbo.AuditTrailKeys_DeleteAuditTrailBySystem";
    }
}
