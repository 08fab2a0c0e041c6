/*
 * Adds a CylinderSide integer column to cliqAudit.AuditTrail.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1156,
        "Update audit trail cylinders to add column cylinder side")]
    public class DBUpdate_1156 : DBUpdateBase
    {
        public DBUpdate_1156()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            // The column is declared NULL, so the ALTER works on a table that already has rows,
            // and every existing audit row gets NULL for CylinderSide.
            var rowsAffected = connection.CreateQuery(
                @"
                ALTER TABLE
                    [cliqAudit].[AuditTrail]
                ADD
                    [CylinderSide] INT NULL
                "
                ).Execute();
        }

    }
}
