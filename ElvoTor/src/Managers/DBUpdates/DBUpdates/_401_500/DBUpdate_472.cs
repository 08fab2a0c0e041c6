/*
 * Migration 472 adds an integer JobElementStatus column to [electronicKeys].[ElectronicKeys];
 * migrations 475 and 490 let the create and update procedures fill it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(472, "Add the field JobElementStatus to the ElectronicKeys table")]
    public class DBUpdate_472 : DBUpdateBase
    {
        public DBUpdate_472()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Existing keys receive 0 from DEFAULT(0), which is what allows the NOT NULL column to
            // be added.
            int countRows = connection.CreateQuery("ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [JobElementStatus] INTEGER DEFAULT(0) NOT NULL;").Execute();
        }
    }
}
