/*
 * Supplies Schema-prefixed procedure names to read, create, update and delete by system the
 * encrypted firmware records.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class EncryptedFirmwaresStoredProcedureNames : StoredProcedureNamesBase
	{
		public EncryptedFirmwaresStoredProcedureNames(string schema) : base(schema)
		{ }

		/// <summary>
		/// The names use underscore separators, so they must match the database text exactly,
		/// underscores included.
		/// </summary>
		public string GetEncryptedFirmwaresBySystem => Schema + "Get_EncryptedFirmwares_BySystem";
		public string CreateEncryptedFirmware => Schema + "Create_EncryptedFirmware";
		public string UpdateEncryptedFirmware => Schema + "Update_EncryptedFirmware";
		public string DeleteEncryptedFirmwaresBySystem => Schema + "Delete_EncryptedFirmwares_BySystem";
    }
}
