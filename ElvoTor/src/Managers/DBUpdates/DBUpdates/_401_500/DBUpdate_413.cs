/*
 * Update 413 runs the SQLUpdate413 resource script once against the given connection, with no
 * parameters.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(413, "Delete stored procedures [persons].[GetVisitors]")]
    public class DBUpdate_413 : DBUpdateBase
    {
        public DBUpdate_413()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The whole script is one ExecuteQuery call, and no rows are read back from it.
            var res = connection.CreateQuery(SQLUpdate413.res.Query).ExecuteQuery();
        }
    }
}
