/*
 * Migration 493 adds a StatusChangedNotes text column to [cKeys].[cKeys]; migration 494 lets
 * [cKeys].[UpdateCKey] write it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(493, "Add the field StatusChangedNotes to the CKeys table")]
    public class DBUpdate_493 : DBUpdateBase
    {
        public DBUpdate_493()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // DEFAULT('') fills existing rows so that the column can be NOT NULL. Stored values
            // are padded to 256 characters.
            int countRows = connection.CreateQuery(@"ALTER TABLE [cKeys].[cKeys] ADD [StatusChangedNotes] CHAR(256) DEFAULT('') NOT NULL").Execute();
        }
    }
}
