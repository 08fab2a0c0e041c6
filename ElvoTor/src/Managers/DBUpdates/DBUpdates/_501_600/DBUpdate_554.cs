/*
 * Database update 554 runs the embedded SQL script
 * Properties.Resources.ALT_AuditTrailCylinders_ResetColumns on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(554, "Reset the cylinder audit trail columns")]
    public class DBUpdate_554 : DBUpdateBase
    {
        public DBUpdate_554() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once with no parameters, and exceptions reach the caller.
            var rs = connection.CreateQuery(Properties.Resources.ALT_AuditTrailCylinders_ResetColumns).Execute();
        }
    }
}
