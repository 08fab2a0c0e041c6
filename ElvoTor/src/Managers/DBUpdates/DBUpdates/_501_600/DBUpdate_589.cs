/*
 * Database update 589 runs the embedded SQL script Properties.Resources.SP_SetUserRights on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(589, "Create stored procedure users.SetUserRights")]
    public class DBUpdate_589 : DBUpdateBase
    {
        public DBUpdate_589() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once with no parameters, and any exception reaches the caller
            // unchanged.
            var rs = connection.CreateQuery(Properties.Resources.SP_SetUserRights).Execute();
        }
    }
}
