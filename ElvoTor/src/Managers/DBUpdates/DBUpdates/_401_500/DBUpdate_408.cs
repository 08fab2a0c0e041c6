/*
 * Update 408 runs the SQLUpdate408 resource script once on the connection passed in, with no
 * parameters or checks.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(408, "Change stored procedures [persons].[DeletePersonByID] to handle IDSystem")]
    public class DBUpdate_408 : DBUpdateBase
    {
        public DBUpdate_408()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script goes through ExecuteQuery in one batch, and the returned rows are not
            // read.
            var res = connection.CreateQuery(SQLUpdate408.res.Query).ExecuteQuery();
        }
    }
}
