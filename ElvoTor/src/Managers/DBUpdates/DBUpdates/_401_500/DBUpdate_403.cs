/*
 * Update 403 sends the SQLUpdate403 resource script to the database once, unparameterised, and
 * does nothing with the outcome.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(403, "Change stored procedures [users].[GetUsers] to add the IDSystem field")]
    public class DBUpdate_403 : DBUpdateBase
    {
        public DBUpdate_403()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The single ExecuteQuery call carries the whole script, and no returned rows are
            // read.
            var res = connection.CreateQuery(SQLUpdate403.res.Query).ExecuteQuery();
        }
    }
}
