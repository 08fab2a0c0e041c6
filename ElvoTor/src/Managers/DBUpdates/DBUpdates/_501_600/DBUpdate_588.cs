/*
 * Database update 588 runs the embedded SQL script Properties.Resources.ALT_Users_UserRights on
 * the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(588, "Add UserRights column to Users table")]
    public class DBUpdate_588 : DBUpdateBase
    {
        public DBUpdate_588() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without bound parameters, and nothing here catches a
            // failing statement.
            var rs = connection.CreateQuery(Properties.Resources.ALT_Users_UserRights).Execute();
        }
    }
}
