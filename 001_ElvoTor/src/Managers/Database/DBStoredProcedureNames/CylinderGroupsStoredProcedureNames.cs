using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for cylinder groups, including a move operation that the CLIQ cylinder group
	/// class does not have.
	/// </summary>
	public class CylinderGroupsStoredProcedureNames : StoredProcedureNamesBase
	{
		public CylinderGroupsStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetCylinderGroupsBySystem => Schema + "Get_CylinderGroups_BySystem";
		public string CreateCylinderGroup => Schema + "Create_CylinderGroup";
		public string UpdateCylinderGroup => Schema + "Update_CylinderGroup";
		public string DeleteCylinderGroupsBySystem => Schema + "Delete_CylinderGroups_BySystem";
		public string DeleteCylinderGroup => Schema + "Delete_CylinderGroup";

		/// <summary>
		/// Moves cylinder groups through its own procedure rather than through the update call.
		/// </summary>
		public string MoveCylinderGroups => Schema + "Move_CylinderGroups";
	}
}
