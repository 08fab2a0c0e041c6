/*
 * Creates the cliqSecInfo schema if it is absent and gives its ownership to the CLIQSystemUser
 * role, with both statements sent as a single batch.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Impl.PostgreSQL;
using ElvoTor.Managers.Database.Interfaces;
namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
	//--- DBUpdate Log ---
	// 04/07/2022
	//     - Add the cliqSecInfo schema
	// ---
	[DBUpdateInformation(537, "Add the cliqSecInfo schema")]
	public class DBUpdate_537 : DBUpdateBase
	{
		public DBUpdate_537() : base() { }
		///Executes the DBUpdate: 537: "Add the cliqSecInfo schema"
		public override void Execute(IDatabaseConnection connection)
		{
			// Because of IF NOT EXISTS, the CREATE can run on a database that already has the
			// schema. The ALTER OWNER runs every time, and the returned count is not used.
			int rowCount = connection.CreateQuery(@"	
CREATE SCHEMA IF NOT EXISTS ""cliqSecInfo"";
ALTER SCHEMA ""cliqSecInfo"" OWNER TO ""CLIQSystemUser"";
")
				.Execute();
		}
	}
}
