/*
 * Update 404 runs one script, the SQLUpdate404 resource text, on the connection passed to Execute,
 * with no parameters.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(404, "Change stored procedures [users].[UpdateUser] to add the IDSystem field")]
    public class DBUpdate_404 : DBUpdateBase
    {
        public DBUpdate_404()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script text goes through ExecuteQuery in one call, and the result kept in res is
            // not read further.
            var res = connection.CreateQuery(SQLUpdate404.res.Query).ExecuteQuery();
        }
    }
}
