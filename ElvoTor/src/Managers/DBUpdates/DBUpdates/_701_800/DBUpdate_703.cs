/*
 * Drops the NormalCKeyGroupSIDWrong column from [systems].[systems]. The guard looks for the table
 * in INFORMATION_SCHEMA.TABLES, not for the column, so DROP COLUMN still needs that column to
 * exist.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(703, "Drop field NormalCKeyGroupSIDWrong from the Systems table")]
    public class DBUpdate_703 : DBUpdateBase
    {
        public DBUpdate_703()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("IF EXISTS " +
                "(SELECT* FROM INFORMATION_SCHEMA.TABLES " +
                "WHERE TABLE_SCHEMA = 'systems' AND TABLE_NAME = 'systems')" +
                " ALTER TABLE[systems].[systems] DROP COLUMN [NormalCKeyGroupSIDWrong]").Execute();
        }
    }
}
