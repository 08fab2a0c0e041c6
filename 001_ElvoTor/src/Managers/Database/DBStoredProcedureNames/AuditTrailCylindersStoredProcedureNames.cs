using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for cylinder audit trails. GetAuditTrailBySystem, CreateAuditTrailItem and
	/// the datetime and system deletes have the same text as in the keys class, so they need a
	/// different schema to reach other procedures.
	/// </summary>
	public class AuditTrailCylindersStoredProcedureNames : StoredProcedureNamesBase
	{
		public AuditTrailCylindersStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetAuditTrailBySystem => Schema + "Get_AuditTrail_BySystem";
        public string GetAuditTrailByCylinder => Schema + "Get_AuditTrail_ByCylinder";

        public string CreateAuditTrailItem => Schema + "Create_AuditTrailItem";

        public string DeleteCylinderAuditTrail => Schema + "Delete_CylinderAuditTrail";
        public string DeleteAuditTrailByDatetime => Schema + "Delete_AuditTrail_ByDatetime";
        public string DeleteAuditTrailBySystem => Schema + "Delete_AuditTrail_BySystem";

    }
}
