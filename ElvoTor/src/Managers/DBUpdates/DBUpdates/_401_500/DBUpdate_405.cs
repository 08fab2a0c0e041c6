/*
 * Update 405 executes the SQLUpdate405 resource script once against the supplied connection, with
 * no parameters and no result handling.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(405, "Create stored procedures [users].[DeleteUsersBySystem]")]
    public class DBUpdate_405 : DBUpdateBase
    {
        public DBUpdate_405()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The whole script is one ExecuteQuery call, and any rows it returns are not read.
            var res = connection.CreateQuery(SQLUpdate405.res.Query).ExecuteQuery();
        }
    }
}
