/*
 * Update 401 sends the script in the SQLUpdate401 resource to the database as a single statement
 * batch, with no parameters or checks around it.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(401, "Change stored procedures [users].[DeleteUserByID] to add the IDSystem field")]
    public class DBUpdate_401 : DBUpdateBase
    {
        public DBUpdate_401()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs through ExecuteQuery, and the returned row set is held in res but
            // not read here.
            var res = connection.CreateQuery(SQLUpdate401.res.Query).ExecuteQuery();
        }
    }
}
