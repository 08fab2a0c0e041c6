/*
 * Database update 2026 does one thing: it runs the stored script dbupdate_stored_procedures_2026
 * on the connection passed to Execute.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2026, "Change Stored Procedure [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification] to support new fields")]
    public class DBUpdate_2026 : DBUpdateBase
    {
        public DBUpdate_2026()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The query is built and run in one expression, and nothing catches its exceptions, so
            // they reach the caller of Execute.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_stored_procedures_2026).Execute();
        }
    }
}
