/*
 * Widens four columns of two cylinder list tables to 256 characters. StandardDiameter and
 * InitialPinCodeB1 stay varchar, and the two Description columns stay nvarchar so they still hold
 * Unicode text.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
	[DBUpdateInformation(2502, "Change cylinder list sizes length to store current sizes")]
	public class DBUpdate_2502 : DBUpdateBase
	{
		public DBUpdate_2502() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// Each alter is a separate query run in order. If one Execute throws, the alters after
			// it are not reached, and those columns keep their old lengths.
			int resAlterListStdDiam = connection.CreateQuery(@"
alter table cylinders.cylinderListStandardDiameter alter column [StandardDiameter] varchar(256);").Execute();
			int resAlterDescriptionStd = connection.CreateQuery(@"
alter table cylinders.cylinderListStandardDiameter alter column [Description] nvarchar(256);").Execute();
			int resAlterListInitialPinCode = connection.CreateQuery(@"
alter table cylinders.cylinderListInitialPinCode alter column [InitialPinCodeB1] varchar(256);").Execute();
			int resAlterListInitialPinCode2 = connection.CreateQuery(@"
				alter table cylinders.cylinderListInitialPinCode alter column [Description] nvarchar(256);").Execute();
		}
	}
}
