/*
 * Migration step 444, described as changing
 * [overduePersonsNotifications].[DeleteOverduePersonNotifications] to handle IDSystem; it runs one
 * stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 444, _description: "Change stored procedure [overduePersonsNotifications].[DeleteOverduePersonNotifications] to handle IDSystem")]
    public class DBUpdate_444 : DBUpdateBase
    {
        public DBUpdate_444()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_444 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_444).Execute();
        }
    }
}
