/*
 * Migration step 446, described as changing
 * [overduePersonsNotifications].[SetOverduePersonNotificationsAsSeen] to handle IDSystem; it runs
 * one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 446, _description: "Change stored procedure [overduePersonsNotifications].[SetOverduePersonNotificationsAsSeen] to handle IDSystem")]
    public class DBUpdate_446 : DBUpdateBase
    {
        public DBUpdate_446()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_446 and runs once on the connection
            // passed in, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_446).Execute();
        }
    }
}
