/*
 * Database update 590 runs the embedded SQL script Properties.Resources.SP_GetUserRights on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(590, "Create stored procedure users.GetUserRights")]
    public class DBUpdate_590 : DBUpdateBase
    {
        public DBUpdate_590() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once as plain text, its return value is ignored, and failures
            // propagate.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetUserRights).Execute();
        }
    }
}
