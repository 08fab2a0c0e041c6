/*
 * Database update 548 runs the embedded SQL script
 * Properties.Resources.ALT_AuditTrailKeys_ResetColumns on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(548, "Reset the key audit trail columns")]
    public class DBUpdate_548 : DBUpdateBase
    {
        public DBUpdate_548() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once with no parameters, and any failure is left for the caller
            // to handle.
            var rs = connection.CreateQuery(Properties.Resources.ALT_AuditTrailKeys_ResetColumns).Execute();
        }
    }
}
