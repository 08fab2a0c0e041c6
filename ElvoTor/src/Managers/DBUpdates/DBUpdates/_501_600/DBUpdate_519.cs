/*
 * Installs dbo.AuditTrailCylinders_DeleteCylinderAuditTrail, which deletes the single main
 * cylinder audit row whose fnAuditTrailCylinderID equals the parameter, then returns the table's
 * columns with zero rows.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(519, "Create Stored Procedure [AuditTrailCylinders].[DeleteCylinderAuditTrail]")]
    public class DBUpdate_519 : DBUpdateBase
    {
        public DBUpdate_519()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @fnAuditTrailID defaults to 1, so a call without it deletes audit row 1. Only the
            // DELETE on [AuditTrailCylinders].[CurrentProject] runs. The lines starting with --
            // are SQL comments, and the temp table keeps its copy.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailCylinders].[DeleteCylinderAuditTrail] 
 *=========================================== */
CREATE OR ALTER     PROCEDURE [dbo].[AuditTrailCylinders_DeleteCylinderAuditTrail] 
	@fnAuditTrailID INT = 1
AS
BEGIN
	SET NOCOUNT ON;
--	DELETE FROM [tabsystems].[DBChanges];
--	DELETE FROM [tabsystems].[LogError];
--	DELETE FROM [tabsystems].[Logs];
--	DELETE FROM [tabsystems].[Tasks];
--	DELETE FROM [AuditTrail].[CurrentProject];
	DELETE [AuditTrailCylinders].[CurrentProject] WHERE fnAuditTrailCylinderID = @fnAuditTrailID;
--	EXEC [historymem].[ClearHistory]
	-- Return cursor
	SELECT * FROM [AuditTrailCylinders].[CurrentProject] WHERE 0=1;		-- Returns empty cursor
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
