/*
 * Creates the table cliqSecDisconectedInfo inside the cliqSecInfo schema. The table has four
 * columns that hold the start and end date and time of a process, each stored separately.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Interfaces;
namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
	//--- DBUpdate Log ---
	// 11/07/2022
	//     - Create the CLIQSecInfo table
	// ---
	[DBUpdateInformation(538, "Create the CLIQSecInfo table")]
	public class DBUpdate_538 : DBUpdateBase
	{
		public DBUpdate_538() : base() { }
		///Executes the DBUpdate: 538: "Create the CLIQSecInfo table"
		public override void Execute(IDatabaseConnection connection)
		{
			// The statement has no IF NOT EXISTS, so it needs the cliqSecInfo schema from update
			// 537 to exist already. It also needs the table to be absent. The table has no key or
			// constraints.
			int rowCount = connection.CreateQuery(@"
CREATE TABLE ""cliqSecInfo"".""cliqSecDisconectedInfo""
(
    processstartdate date,
    processstarttime time,
    processenddate date,
    processendtime time
)")
                .Execute();

        }
	}
}
