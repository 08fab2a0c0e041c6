/*
 * Update 2033 runs two scripts in a fixed order on one connection: first dbupdate_remotePDs_2033,
 * then dbupdate_remotePDs_statusview_2033.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2033, "Add Status in remotePDs table")]
    public class DBUpdate_2033 : DBUpdateBase
    {
        public DBUpdate_2033()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SqlQueries.Queries.dbupdate_remotePDs_2033).Execute();
            // This runs only if the first query returned without throwing; if this one fails, the
            // method makes no attempt to undo the first.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_remotePDs_statusview_2033).Execute();
        }
    }
}
