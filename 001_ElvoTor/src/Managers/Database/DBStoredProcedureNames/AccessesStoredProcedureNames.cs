using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for access rights. Create, Update and Delete use the plural form Accesses
	/// for single-operation procedures.
	/// </summary>
	public class AccessesStoredProcedureNames : StoredProcedureNamesBase
	{
		public AccessesStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetAccessesBySystem => Schema + "Get_Accesses_BySystem";
		public string CreateAccesses => Schema + "Create_Accesses";
		public string UpdateAccesses => Schema + "Update_Accesses";
		public string DeleteAccessesBySystem => Schema + "Delete_Accesses_BySystem";
		public string DeleteAccesses => Schema + "Delete_Accesses";
    }
}
