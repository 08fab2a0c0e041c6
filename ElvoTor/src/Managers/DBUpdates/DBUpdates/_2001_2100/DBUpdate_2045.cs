/*
 * Update 2045 runs the script dbupdate_electronicKeys_2045 once on the caller's connection and
 * performs no check of its own first.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2045, "Add field ScheduleMaxSize to the Electronic Keys table")]
    public class DBUpdate_2045 : DBUpdateBase
    {
        public DBUpdate_2045()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Exceptions from building or running the query are not handled here.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_electronicKeys_2045).Execute();
        }
    }
}
