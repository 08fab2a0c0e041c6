/*
 * Update 2047 runs the script dbupdate_stored_procedures_2047 through the supplied connection; the
 * class holds no state and its constructor does nothing.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2047, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to handle ScheduleMaxSize field")]
    public class DBUpdate_2047 : DBUpdateBase
    {
        public DBUpdate_2047()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Nothing is caught here, so a failing script reaches whatever invoked Execute.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_stored_procedures_2047).Execute();
        }
    }
}
