/*
 * Adds a BIT column, ForceToApplyDynamicKeyChangesManually, to [configuration].[configuration].
 * Because it is NOT NULL with DEFAULT(0), existing rows receive 0 as the column is added. There is
 * no existence check, so a rerun fails.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(530, "Add field ForceToApplyDynamicKeyChangedManually to the Configuration table")]
    public class DBUpdate_530 : DBUpdateBase
    {
        public DBUpdate_530()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string query = @"
            ALTER TABLE [configuration].[configuration]
                ADD [ForceToApplyDynamicKeyChangesManually] BIT NOT NULL DEFAULT(0);";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
