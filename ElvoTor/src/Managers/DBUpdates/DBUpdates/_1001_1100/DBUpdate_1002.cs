/*
 * Creates the EncryptedFirmwares schema that the neighbouring updates use to qualify their table
 * and stored procedures.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1002, "Create the schema EncryptedFirmwares")]
	public class DBUpdate_1002 : DBUpdateBase
	{
		public DBUpdate_1002() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// CREATE SCHEMA is sent as a query of its own because T-SQL requires it to be the only
			// statement in its batch.
			int result = connection.CreateQuery(@"
create schema EncryptedFirmwares").Execute();
		}
	}
}
