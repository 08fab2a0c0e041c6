/*
 * Migration step 440, described as dropping the main index of the overdue persons notifications
 * table; it runs one SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 440, _description: "Drop main index of the overdue persons notifications table")]
    public class DBUpdate_440 : DBUpdateBase
    {
        public DBUpdate_440()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_440 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_440).Execute();
        }
    }
}
