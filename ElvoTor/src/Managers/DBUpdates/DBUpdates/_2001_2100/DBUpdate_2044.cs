/*
 * Update 2044 runs the script dbupdate_stored_procedures_2044 once on the caller's connection,
 * with no state and no precondition check.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2044, "Change Stored Procedure [remotePDs].[CreateRemotePD] to support V2 Wall PDs")]
    public class DBUpdate_2044 : DBUpdateBase
    {
        public DBUpdate_2044()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Exceptions from the script are not handled here and reach the caller.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_stored_procedures_2044).Execute();
        }
    }
}
