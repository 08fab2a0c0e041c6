/*
 * Supplies the Schema-prefixed procedure names for the items of cylinder firmware upgrade
 * sessions.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class CylinderFirmwareUpgradeSessionItemsStoredProcedureNames : StoredProcedureNamesBase
	{
		public CylinderFirmwareUpgradeSessionItemsStoredProcedureNames(string schema) : base(schema)
		{ }

		/// <summary>
		/// Reads are keyed by session while the delete is keyed by system, so this class names no
		/// procedure for removing one session's items.
		/// </summary>
		public string GetCylinderFirmwareUpgradeSessionItemsBySession => Schema + "Get_CylinderFirmwareUpgradeSessionItems_BySession";
		public string CreateCylinderFirmwareUpgradeSessionItem => Schema + "Create_CylinderFirmwareUpgradeSessionItem";
		public string DeleteCylinderFirmwareUpgradeSessionItemsBySystem => Schema + "Delete_CylinderFirmwareUpgradeSessionItems_BySystem";
    }
}
