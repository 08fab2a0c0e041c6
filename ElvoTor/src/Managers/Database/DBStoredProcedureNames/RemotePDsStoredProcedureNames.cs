/*
 * Supplies names for RemotePD procedures, with only the system read prefixed by Schema, plus one
 * raw SQL statement that changes the table.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class RemotePDsStoredProcedureNames : StoredProcedureNamesBase
	{
		public RemotePDsStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetRemotePDsBySystem => Schema + "Get_RemotePDs_BySystem";
        /// <summary>
        /// Create, update and delete use fixed text in the remotePDs schema, independent of the
        /// constructor's schema.
        /// </summary>
        public string CreateRemotePD => "remotePDs.CreateRemotePD";
		public string UpdateRemotePD => "remotePDs.UpdateRemotePD";
        public string DeleteRemotePDsBySystem => "remotePDs.DeleteRemotePDsBySystem";

        // SQL of update 1150, run as query text.
        public string AddVersionField => "ALTER TABLE [remotePDs].[RemotePDsTable] ADD [Version] INT NOT NULL DEFAULT ((1));";
    }
}
