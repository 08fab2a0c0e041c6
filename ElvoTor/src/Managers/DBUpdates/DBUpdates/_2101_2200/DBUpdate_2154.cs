/*
 * Database update 2154 executes
 * [auditTrailKeys].[CreateStoredProcedure__GetLatestAuditTrailDatetimeByKey] once, with no
 * parameters.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2154, "Create Stored Procedure [auditTrailKeys].[GetLatestAuditTrailDatetimeByKey]")]
    public class DBUpdate_2154 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2154()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Any key argument belongs to the created procedure's own signature, since nothing is
            // passed from here.
            int rowsAffected = connection.CreateQuery("EXECUTE [auditTrailKeys].[CreateStoredProcedure__GetLatestAuditTrailDatetimeByKey]")
                .Execute();
        }

        #endregion
    }
}
