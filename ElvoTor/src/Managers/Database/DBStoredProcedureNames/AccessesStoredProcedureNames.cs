/*
 * Builds stored procedure names for access records, each the base class's Schema text followed by
 * a fixed name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class AccessesStoredProcedureNames : StoredProcedureNamesBase
	{
		public AccessesStoredProcedureNames(string schema) : base(schema)
		{ }

		/// <summary>
		/// Concatenation adds no separator, so Schema must carry any trailing dot itself.
		/// </summary>
		public string GetAccessesBySystem => Schema + "GetAccessesBySystem";
		public string CreateAccesses => Schema + "CreateAccesses";
		public string UpdateAccesses => Schema + "UpdateAccesses";
		public string DeleteAccessesBySystem => Schema + "DeleteAccessesBySystem";
		public string DeleteAccesses => Schema + "DeleteAccesses";
    }
}
