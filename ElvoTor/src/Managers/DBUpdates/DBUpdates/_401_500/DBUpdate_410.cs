/*
 * Update 410 sends the SQLUpdate410 resource script to the database once, with no parameters
 * bound.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(410, "Delete stored procedures [persons].[GetEmployees]")]
    public class DBUpdate_410 : DBUpdateBase
    {
        public DBUpdate_410()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one ExecuteQuery batch, and no returned rows are read.
            var res = connection.CreateQuery(SQLUpdate410.res.Query).ExecuteQuery();
        }
    }
}
