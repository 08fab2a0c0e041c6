using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for controllers. There is no single-item delete, so controllers are only
	/// removed per system.
	/// </summary>
	public class ControllersStoredProcedureNames : StoredProcedureNamesBase
	{
		public ControllersStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetControllersBySystem => Schema + "Get_Controllers_BySystem";
		public string CreateController => Schema + "Create_Controller";
		public string UpdateController => Schema + "Update_Controller";
		public string DeleteControllersBySystem => Schema + "Delete_Controllers_BySystem";
    }
}
