/*
 * Resets every counter in cCKeyNextId to 1, unless the database manager reports update 1085 as
 * applied on the connection passed in.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

// Add next id ckey key in system counters

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1123,
        "Add next id ckey key in system counters")]
    public class DBUpdate_1123 : DBUpdateBase
    {

        public DBUpdate_1123()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            var dbUpdtateId = 1085;

            var dbManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            var iSDbUpdateApplied = dbManager.IsDBUpdateApplied(dbUpdtateId, connection);

            // An applied update 1085 ends the method here. Otherwise the UPDATE has no WHERE
            // clause, so the counter row of every system becomes 1.
            if (iSDbUpdateApplied)
                return;

            int rowsAffected = connection.CreateQuery(
                @"
                    UPDATE cCKeyNextId
                    SET counter = 1
                "
                ).Execute();
        }

    }
}
