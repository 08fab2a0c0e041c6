/*
 * Migration step 438, described as adding an IDSystem field to the OverduePersonsNotifications
 * table; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 438, _description: "Add the IDSystem field to the OverduePersonsNotifications Table")]
    public class DBUpdate_438 : DBUpdateBase
    {
        public DBUpdate_438()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_438 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_438).Execute();
        }
    }
}
