/*
 * Adds the nullable int columns LOALMaxSize and LOALUsedSize to [electronicKeys].[electronicKeys].
 * Each column is added only if INFORMATION_SCHEMA does not list it yet, so a rerun leaves existing
 * columns as they are. Existing rows get NULL in both new columns because no default is given.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(715, "Add fields LOALMaxSize and LOALUsedSize to the Electronic Keys table")]
    public class DBUpdate_715 : DBUpdateBase
    {
        public DBUpdate_715()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("IF " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='electronicKeys' AND TABLE_NAME='electronicKeys' AND COLUMN_NAME='LOALMaxSize') <= 0" +
                " ALTER TABLE [electronicKeys].[electronicKeys] ADD [LOALMaxSize] [int] NULL" +
                " " +
                "IF " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='electronicKeys' AND TABLE_NAME='electronicKeys' AND COLUMN_NAME='LOALUsedSize') <= 0" +
                " ALTER TABLE [electronicKeys].[electronicKeys] ADD [LOALUsedSize] [int] NULL").Execute();
        }
    }
}
