/*
 * Supplies the Schema-prefixed procedure names for the controllers of a system: read, create,
 * update and delete by system.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class ControllersStoredProcedureNames : StoredProcedureNamesBase
	{
		public ControllersStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetControllersBySystem => Schema + "GetControllersBySystem";
		public string CreateController => Schema + "CreateController";
		public string UpdateController => Schema + "UpdateController";
		/// <summary>
		/// Deletion is only by system; no single-controller delete name is given.
		/// </summary>
		public string DeleteControllersBySystem => Schema + "DeleteControllersBySystem";
    }
}
