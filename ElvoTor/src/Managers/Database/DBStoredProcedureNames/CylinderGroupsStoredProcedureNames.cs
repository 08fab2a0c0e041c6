/*
 * Supplies Schema-prefixed procedure names for cylinder groups, covering read, create, update and
 * delete calls plus a move.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class CylinderGroupsStoredProcedureNames : StoredProcedureNamesBase
	{
		public CylinderGroupsStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetCylinderGroupsBySystem => Schema + "GetCylinderGroupsBySystem";
		public string CreateCylinderGroup => Schema + "CreateCylinderGroup";
		public string UpdateCylinderGroup => Schema + "UpdateCylinderGroup";
		public string DeleteCylinderGroupsBySystem => Schema + "DeleteCylinderGroupsBySystem";
		public string DeleteCylinderGroup => Schema + "DeleteCylinderGroup";

		/// <summary>
		/// Besides the read, create, update and delete names, this names a move procedure; its
		/// parameters are set by the caller, not here.
		/// </summary>
		public string MoveCylinderGroups => Schema + "MoveCylinderGroups";
	}
}
