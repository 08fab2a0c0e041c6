/*
 * Migration 471 adds an integer JobElementStatus column to [cylinders].[Cylinders]; migration 474
 * then lets [cylinders].[UpdateCylinder] write it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(471, "Add the field JobElementStatus to the Cylinders table")]
    public class DBUpdate_471 : DBUpdateBase
    {
        public DBUpdate_471()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Existing cylinders receive 0 from DEFAULT(0), which is what allows the column to be
            // NOT NULL.
            int countRows = connection.CreateQuery("ALTER TABLE [cylinders].[Cylinders] ADD [JobElementStatus] INTEGER DEFAULT(0) NOT NULL;").Execute();
        }
    }
}
