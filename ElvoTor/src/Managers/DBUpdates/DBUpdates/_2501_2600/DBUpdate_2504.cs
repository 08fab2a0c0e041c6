/*
 * Adds LOTMaxSize and LOTCurrentSize, two nullable integer columns with default 0, to
 * electronicKeys.electronicKeys.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
	[DBUpdateInformation(2504, "Add new fields LOTMaxSize and LOTCurrentSize to ElectronicKeys")]
	public class DBUpdate_2504 : DBUpdateBase
	{
		public DBUpdate_2504() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// Without WITH VALUES, rows that already exist get NULL in both columns. The default
			// of 0 applies only to later inserts that omit them.
			int resultAlterList = connection.CreateQuery(@"
alter table electronicKeys.electronicKeys
	add
		LOTMaxSize int default 0
		,LOTCurrentSize int default 0
").Execute();
		}
	}
}
