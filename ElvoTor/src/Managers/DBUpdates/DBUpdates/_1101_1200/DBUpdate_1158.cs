/*
 * Redefines cliqAudit.DeleteCylinderAuditTrail, which deletes audit rows by cylinder key.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1158,
        "Alter procedure delete cylinder audit trail to take in consideration the cylinder side")]
    public class DBUpdate_1158 : DBUpdateBase
    {
        public DBUpdate_1158()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            // The WHERE tests only [CylinderCKeyName], so every audit row for that key is removed,
            // whatever its CylinderSide. ALTER PROCEDURE only stores the procedure; no rows are
            // deleted when this update runs.
            var tableRows = connection
                .CreateQuery(
                    @"
                ALTER PROCEDURE [cliqAudit].[DeleteCylinderAuditTrail]
                    @cylinderKey int 
                AS
                DELETE
                FROM [cliqAudit].[AuditTrail]
                WHERE [CylinderCKeyName] = @cylinderKey
                ")
                .ExecuteQuery();
        }

    }
}
