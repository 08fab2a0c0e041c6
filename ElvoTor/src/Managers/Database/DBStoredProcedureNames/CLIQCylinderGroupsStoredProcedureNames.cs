/*
 * Supplies procedure names for CLIQ cylinder groups, prefixing each with the base Schema.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class CLIQCylinderGroupsStoredProcedureNames : StoredProcedureNamesBase
	{
		public CLIQCylinderGroupsStoredProcedureNames(string schema) : base(schema)
		{ }

		/// <summary>
		/// The database names use underscores, unlike the property names; the quoted text, not the
		/// property name, is what selects the procedure.
		/// </summary>
		public string GetCLIQCylinderGroupsBySystem => Schema + "Get_CLIQ_CylinderGroups_BySystem";
		public string CreateCLIQCylinderGroup => Schema + "Create_CLIQ_CylinderGroup";
		public string UpdateCLIQCylinderGroup => Schema + "Update_CLIQ_CylinderGroup";
		public string DeleteCLIQCylinderGroupsBySystem => Schema + "Delete_CLIQ_CylinderGroups_BySystem";
		public string DeleteCLIQCylinderGroup => Schema + "Delete_CLIQ_CylinderGroup";
    }
}
