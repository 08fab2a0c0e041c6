/*
 * Migration step 447, described as creating the stored procedure
 * [overduePersonsNotifications].[DeleteOverduePersonNotificationsBySystem]; it runs one stored SQL
 * script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 447, _description: "Create stored procedure [overduePersonsNotifications].[DeleteOverduePersonNotificationsBySystem]")]
    public class DBUpdate_447 : DBUpdateBase
    {
        public DBUpdate_447()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_447 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_447).Execute();
        }
    }
}
