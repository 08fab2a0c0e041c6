/*
 * Migration 484 adds an integer CylinderSide column to [jobs].[jobs], which CreateJob and
 * DeleteJob use from migrations 485 and 486 on.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(484, "Add field CylinderSide to the Jobs Table")]
    public class DBUpdate_484 : DBUpdateBase
    {
        public DBUpdate_484()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Existing jobs get side 0 from DEFAULT(0), which allows the column to be NOT NULL.
            int countRows = connection.CreateQuery("ALTER TABLE [jobs].[jobs] ADD [CylinderSide] INTEGER DEFAULT(0) NOT NULL;").Execute();
        }
    }
}
