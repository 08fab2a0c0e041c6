/*
 * Migration 489 adds a StatusChangedNotes text column to [electronicKeys].[ElectronicKeys], which
 * migration 490 lets the update procedure write.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(489, "Add the field StatusChangedNotes to the Electronic Keys table")]
    public class DBUpdate_489 : DBUpdateBase
    {
        public DBUpdate_489()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // DEFAULT('') lets existing rows satisfy NOT NULL. CHAR(256) is fixed width, so stored
            // notes come back padded with spaces to 256 characters.
            int countRows = connection.CreateQuery(@"ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [StatusChangedNotes] CHAR(256) DEFAULT('') NOT NULL").Execute();
        }
    }
}
