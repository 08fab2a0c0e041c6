/*
 * Update 417 runs the script held in the SQLUpdate417 resource once, unparameterised, on the given
 * connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(417, "Delete stored procedures [users].[GetUsers]")]
    public class DBUpdate_417 : DBUpdateBase
    {
        public DBUpdate_417()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs as one ExecuteQuery call, and the result in res is left unread.
            var res = connection.CreateQuery(SQLUpdate417.res.Query).ExecuteQuery();
        }
    }
}
