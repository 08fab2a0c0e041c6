/*
 * Update 377 runs one fixed SQL script, taken from the SQLUpdate377 resource, on the connection it
 * is given, with no parameters bound.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    [DBUpdateInformation(377, "Add DefaultDays for HandIn and Employee validity in the Configuration Table")]
    public class DBUpdate_377 : DBUpdateBase
    {
        public DBUpdate_377()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The whole script is sent through the non-query Execute path in one call, since
            // nothing is read back from it.
            var iRes = connection.CreateQuery(SQLUpdate377.res.Query).Execute();
        }
    }
}
