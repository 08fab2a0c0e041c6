/*
 * Database update 390 runs one SELECT for Users rows with IDSystem 0 through the given connection
 * and keeps the returned rows in a local variable.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
	[DBUpdateInformation(390, "Add Field IDSystem to the Users Table")]
	public class DBUpdate_390 : DBUpdateBase
	{
		public DBUpdate_390() { }

		public override void Execute(IDatabaseConnection connection)
		{
			IDatabaseRows rows1 = connection.CreateQuery("SELECT * FROM Users WHERE IDSystem = 0").ExecuteQuery();
		}
	}
}
