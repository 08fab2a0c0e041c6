using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Types;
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
			int rowCount = connection.CreateQuery(@"CREATE SCHEMA [cliqSecInfo]")
				.Execute();
		}
	}
}
