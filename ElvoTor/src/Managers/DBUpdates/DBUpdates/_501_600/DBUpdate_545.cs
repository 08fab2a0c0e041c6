/*
 * Database update 545 runs the embedded SQL script Properties.Resources.ALT_AuditTrailKeys_IDCKey
 * on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(545, "Add field IDCKey to the KeyAuditTrails")]
    public class DBUpdate_545 : DBUpdateBase
    {
        public DBUpdate_545() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without parameters, and nothing here catches a failing
            // statement.
            var rs = connection.CreateQuery(Properties.Resources.ALT_AuditTrailKeys_IDCKey).Execute();
        }
    }
}
