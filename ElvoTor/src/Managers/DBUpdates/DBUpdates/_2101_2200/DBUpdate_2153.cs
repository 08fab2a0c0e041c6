/*
 * Database update 2153 executes two parameterless procedures, both named
 * CreateStoredProcedure__DeleteAuditTrailByDatetime. The first is in the auditTrailKeys schema and
 * the second is in the auditTrailCylinders schema.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2153, "Create Stored Procedure [auditTrailKeys].[DeleteAuditTrailByDatetime] and [auditTrailCylinders].[DeleteAuditTrailByDatetime]")]
    public class DBUpdate_2153 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2153()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery("EXECUTE [auditTrailKeys].[CreateStoredProcedure__DeleteAuditTrailByDatetime]")
                .Execute();
            // This is the same procedure name under the auditTrailCylinders schema. It runs only
            // if the auditTrailKeys call returned without throwing.
            rowsAffected = connection.CreateQuery("EXECUTE [auditTrailCylinders].[CreateStoredProcedure__DeleteAuditTrailByDatetime]")
                .Execute();
        }

        #endregion
    }
}
