/*
 * Database update 549 runs the embedded SQL script
 * Properties.Resources.ALT_AuditTrailCylinders_IDCKey on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(549, "Add field IDCKey to the CylinderAuditTrails")]
    public class DBUpdate_549 : DBUpdateBase
    {
        public DBUpdate_549() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once without parameters, and nothing here catches its
            // exceptions.
            var rs = connection.CreateQuery(Properties.Resources.ALT_AuditTrailCylinders_IDCKey).Execute();
        }
    }
}
