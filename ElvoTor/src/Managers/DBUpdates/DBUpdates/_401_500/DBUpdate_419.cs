/*
 * Update 419 sends the SQLUpdate419 resource script to the database in a single unparameterised
 * call on the given connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(419, "Change stored procedure [users].[CreateUser] to handle IDCKey field")]
    public class DBUpdate_419 : DBUpdateBase
    {
        public DBUpdate_419()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script goes through ExecuteQuery as one batch, and the row set in res is not
            // read here.
            var res = connection.CreateQuery(SQLUpdate419.res.Query).ExecuteQuery();
        }
    }
}
