using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for cylinder audit trails. GetAuditTrailBySystem, CreateAuditTrailItem and
	/// the datetime delete have the same text as in the keys class, so they need a
	/// different schema to reach other procedures.
	/// </summary>
	public class AuditTrailCylindersStoredProcedureNames : StoredProcedureNamesBase
	{
		public AuditTrailCylindersStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetAuditTrailBySystem => Schema + "GetAuditTrailBySystem";
        public string GetAuditTrailByCylinder => Schema + "GetAuditTrailByCylinder";

        public string CreateAuditTrailItem => Schema + "CreateAuditTrailItem";

        public string DeleteCylinderAuditTrail => Schema + "DeleteCylinderAuditTrail";
        public string DeleteAuditTrailByDatetime => Schema + "DeleteAuditTrailByDatetime";
        public string DeleteAuditTrailBySystem => "dbo.AuditTrailCylinders_DeleteAuditTrailBySystem";

    }
}
