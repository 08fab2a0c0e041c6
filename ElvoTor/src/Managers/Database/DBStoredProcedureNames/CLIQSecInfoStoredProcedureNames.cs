/*
 * Gives the Schema-prefixed procedure names for reading, creating, updating and deleting the
 * CLIQSecInfo rows of a system.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    public class CLIQSecInfoStoredProcedureNames : StoredProcedureNamesBase
	{
		public CLIQSecInfoStoredProcedureNames(string schema) : base(schema)
		{ }

		/// <summary>
		/// The text is generic, so only the Schema prefix ties it to this data.
		/// </summary>
		public string GetInfoBySystem => Schema + "GetInfoBySystem";
        public string CreateInfo => Schema + "CreateInfo";
        public string UpdateInfo => Schema + "UpdateInfo";
		public string DeleteInfoBySystem => Schema + "DeleteInfoBySystem";
    }
}
