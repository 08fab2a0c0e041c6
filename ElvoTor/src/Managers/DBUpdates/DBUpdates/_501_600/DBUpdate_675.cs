/*
 * Migration 675 adds an integer CKeyLockchart column to [userConfiguration].[UserConfiguration].
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(675, "Add C-Key Lockchart fields to the UserConfiguration table")]
    public class DBUpdate_675 : DBUpdateBase
    {
        public DBUpdate_675()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // NOT NULL with DEFAULT (0) gives every existing user 0. Migrations 676 and 677 let
            // the create and update procedures write it.
            int countRows = connection.CreateQuery("ALTER TABLE [userConfiguration].[UserConfiguration] ADD [CKeyLockchart] INTEGER NOT NULL DEFAULT (0);").Execute();
        }
    }
}
