/*
 * Database update 2106 executes [auditTrailKeys].[ChangeStoredProcedure__CreateAuditTrailItem]
 * once, with no parameters.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2106, "Add field IDRemotePD to the stored procedure [auditTrailKeys].[CreateAuditTrailItem]")]
    public class DBUpdate_2106 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2106()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // This is described as adding IDRemotePD to CreateAuditTrailItem, the same field that
            // update 2105's procedure is named for.
            int rowsAffected = connection.CreateQuery("EXECUTE [auditTrailKeys].[ChangeStoredProcedure__CreateAuditTrailItem]")
                .Execute();
        }

        #endregion
    }
}
