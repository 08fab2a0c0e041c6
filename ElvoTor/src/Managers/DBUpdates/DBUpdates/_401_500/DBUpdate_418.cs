/*
 * Update 418 runs the SQLUpdate418 resource script once on the connection passed to Execute, with
 * no parameters.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(418, "Add IDCKey field to the Users table")]
    public class DBUpdate_418 : DBUpdateBase
    {
        public DBUpdate_418()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The whole script is one ExecuteQuery batch, and the returned rows are not inspected.
            var res = connection.CreateQuery(SQLUpdate418.res.Query).ExecuteQuery();
        }
    }
}
