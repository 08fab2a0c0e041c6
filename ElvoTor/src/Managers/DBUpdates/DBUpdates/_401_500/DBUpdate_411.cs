/*
 * Update 411 runs the SQLUpdate411 resource script once on the connection it is given, with no
 * parameters and no result checks.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(411, "Create stored procedures [persons].[GetPersonsBySystem]")]
    public class DBUpdate_411 : DBUpdateBase
    {
        public DBUpdate_411()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The full script is one ExecuteQuery call, and the rows it returns are left unread.
            var res = connection.CreateQuery(SQLUpdate411.res.Query).ExecuteQuery();
        }
    }
}
