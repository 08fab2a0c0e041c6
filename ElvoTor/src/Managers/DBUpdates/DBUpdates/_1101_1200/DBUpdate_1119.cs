/*
 * Resets every counter in cElectronicKeyNextId to 1, but only when the database manager does not
 * report update 1081 as applied on this same connection.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

// Add next id electronic key in system counters

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1119,
        "Add next id electronic key in system counters")]
    public class DBUpdate_1119 : DBUpdateBase
    {

        public DBUpdate_1119()
        {

        }

        public override void Execute(
            IDatabaseConnection connection) 
        {
            var dbUpdtateId = 1081;

            var dbManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            var iSDbUpdateApplied = dbManager.IsDBUpdateApplied(dbUpdtateId, connection);

            // With update 1081 applied, the method returns at once and no row changes. Otherwise
            // the UPDATE below has no WHERE clause, so the rows for every system get counter 1.
            if (iSDbUpdateApplied)
                return;

            int rowsAffected = connection.CreateQuery(
                @"
                    UPDATE cElectronicKeyNextId
                    SET counter = 1
                "
                ).Execute();
        }
    }
}
