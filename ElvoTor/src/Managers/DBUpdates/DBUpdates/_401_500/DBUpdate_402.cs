/*
 * Update 402 runs the SQLUpdate402 resource script once on the connection it is given, with no
 * parameters and no checks on the result.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(402, "Change stored procedures [users].[GetUserByID] to add the IDSystem field")]
    public class DBUpdate_402 : DBUpdateBase
    {
        public DBUpdate_402()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs through ExecuteQuery in one call, and the rows it returns are not
            // read afterwards.
            var res = connection.CreateQuery(SQLUpdate402.res.Query).ExecuteQuery();
        }
    }
}
