/*
 * Installs dbo.AuditTrailCylinders_DeleteAuditTrailBySystem, which deletes all main cylinder audit
 * rows of one system and returns an empty result set.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(523, "Create Stored Procedure [AuditTrailCylinders].[DeleteAuditTrailBySystem]")]
    public class DBUpdate_523 : DBUpdateBase
    {
        public DBUpdate_523()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Only [AuditTrailCylinders].[CurrentProject] is cleared; the temp audit table keeps
            // its rows. WHERE 0=1 returns the table's columns with zero rows, and SET NOCOUNT ON
            // keeps the deleted count out of the messages.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [[AuditTrailCylinders].[DeleteAuditTrailBySystem]] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailCylinders_DeleteAuditTrailBySystem] 
	@fnSystemID INT
AS
BEGIN
	SET NOCOUNT ON;

        
	DELETE [AuditTrailCylinders].[CurrentProject] WHERE fnSystemId = @fnSystemID;
	SELECT * FROM [AuditTrailCylinders].[CurrentProject] WHERE 0=1;		-- Returns empty cursor
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
