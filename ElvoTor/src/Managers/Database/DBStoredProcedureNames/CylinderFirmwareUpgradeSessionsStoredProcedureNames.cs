/*
 * Supplies procedure names for cylinder firmware upgrade sessions: read by ID or by system,
 * create, and delete by system.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class CylinderFirmwareUpgradeSessionsStoredProcedureNames : StoredProcedureNamesBase
	{
		public CylinderFirmwareUpgradeSessionsStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetCylinderFirmwareUpgradeSessionByID => Schema + "Get_CylinderFirmwareUpgradeSession_ByID";
		public string GetCylinderFirmwareUpgradeSessionsBySystem => Schema + "Get_CylinderFirmwareUpgradeSessions_BySystem";
		public string CreateCylinderFirmwareUpgradeSession => Schema + "Create_CylinderFirmwareUpgradeSession";
		/// <summary>
		/// Unlike the other names here, this one is fixed text with its own schema and no
		/// underscores, so the constructor's schema does not affect it.
		/// </summary>
		public string DeleteCylinderFirmwareUpgradeSessionsBySystem => "cylinderFirmwareUpgradeSessions.DeleteCylinderFirmwareUpgradeSessionsBySystem";
    }
}
