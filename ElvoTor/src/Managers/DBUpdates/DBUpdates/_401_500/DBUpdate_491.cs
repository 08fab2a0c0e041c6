/*
 * Migration 491 adds a StatusChangedNotes text column to [mechanicalKeys].[MechanicalKeys], which
 * migration 492 lets the update procedure write.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(491, "Add the field StatusChangedNotes to the MechanicalKey Keys table")]
    public class DBUpdate_491 : DBUpdateBase
    {
        public DBUpdate_491()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Existing rows get an empty note from DEFAULT(''), so the column can be NOT NULL.
            // CHAR(256) pads stored notes with spaces.
            int countRows = connection.CreateQuery(@"ALTER TABLE [mechanicalKeys].[MechanicalKeys] ADD [StatusChangedNotes] CHAR(256) DEFAULT('') NOT NULL").Execute();
        }
    }
}
