/*
 * Migration step 445, described as changing
 * [overduePersonsNotifications].[GetOverduePersonsNotifications] to handle IDSystem; it runs one
 * stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 445, _description: "Change stored procedure [overduePersonsNotifications].[GetOverduePersonsNotifications] to handle IDSystem")]
    public class DBUpdate_445 : DBUpdateBase
    {
        public DBUpdate_445()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_445 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_445).Execute();
        }
    }
}
