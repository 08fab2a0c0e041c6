/*
 * Update 2040 runs two stored scripts one after the other on the same connection:
 * dbupdate_stored_procedures_2040, then dbupdate_stored_procedures_update_2040.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2040, "Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support certificate thumbprints")]
    public class DBUpdate_2040 : DBUpdateBase
    {
        public DBUpdate_2040()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SqlQueries.Queries.dbupdate_stored_procedures_2040).Execute();
            // The second script starts only after the first has returned without throwing; a
            // failure here leaves the first script's work as it is, since this method does no
            // rollback.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_stored_procedures_update_2040).Execute();
        }
    }
}
