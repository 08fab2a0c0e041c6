/*
 * Migration step 439, described as deleting all overdue persons notifications; it runs one stored
 * SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 439, _description: "Delete all overdue persons notifications")]
    public class DBUpdate_439 : DBUpdateBase
    {
        public DBUpdate_439()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_439 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_439).Execute();
        }
    }
}
