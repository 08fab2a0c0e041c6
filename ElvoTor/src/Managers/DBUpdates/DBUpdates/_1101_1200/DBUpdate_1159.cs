/*
 * Redefines cliqAudit.GetAuditTrailByCylinder so that its result set carries CylinderSide for each
 * audit row of one cylinder key.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1159,
        "Alter procedure get audit trail by cylinder to include cylinder side")]
    public class DBUpdate_1159 : DBUpdateBase
    {
        public DBUpdate_1159()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            // CylinderSide is the last of 12 columns, at zero-based index 11 after UserFullName,
            // so a reader by index finds it at 11 and the other columns at 0 to 10. Rows come
            // newest first by CreationDate; rows sharing a date have no set order.
            var tableRows = connection
                .CreateQuery(
                    @"
                ALTER PROCEDURE [cliqAudit].[GetAuditTrailByCylinder]
                    @cylinderKey int
                AS
                SELECT
                    [id],
                    [ProductVersion],
                    [Severity],
                    [ClassName],
                    [MethodName],
                    [Source],
	                [CylinderCKeyName],
                    [CreationDate],
                    [Message],
                    [InnerException],
                    [UserFullName],
	                [CylinderSide]
                FROM [cliqAudit].[AuditTrail]
                WHERE [CylinderCKeyName] = @cylinderKey
                ORDER BY [CreationDate] DESC
                ")
                .ExecuteQuery();
        }

    }
}
