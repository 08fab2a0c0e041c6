/*
 * Adds a UseSchedule bit column to the electronic keys table, NOT NULL with default 0, so rows
 * already present receive 0 and the ALTER succeeds on a non-empty table.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(672, "Add field UseSchedule to the electronic keys table")]
    public class DBUpdate_672 : DBUpdateBase
    {
        public DBUpdate_672() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure surfaces as an exception from Execute; nothing here
            // catches it.
            int added = connection.CreateQuery("ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [UseSchedule] BIT NOT NULL DEFAULT 0").Execute();
        }
    }
}
