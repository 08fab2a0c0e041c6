/*
 * Update 416 executes the SQLUpdate416 resource script once on the supplied connection, with no
 * parameters bound.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(416, "Create stored procedures [users].[GetUsersBySystem]")]
    public class DBUpdate_416 : DBUpdateBase
    {
        public DBUpdate_416()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The full script goes through ExecuteQuery in one batch, and its rows are not read.
            var res = connection.CreateQuery(SQLUpdate416.res.Query).ExecuteQuery();
        }
    }
}
