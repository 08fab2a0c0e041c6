/*
 * Migration step 448, described as changing
 * [overduePersonsNotifications].[DeleteOverduePersonNotificationsBySystem] to handle the person
 * type; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 448, _description: "Change stored procedure [overduePersonsNotifications].[DeleteOverduePersonNotificationsBySystem] to handle the person type")]
    public class DBUpdate_448 : DBUpdateBase
    {
        public DBUpdate_448()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_448 and runs once on the connection
            // passed in, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_448).Execute();
        }
    }
}
