/*
 * Installs dbo.AuditTrailKeys_GetAuditTrailByKey, which returns the
 * [AuditTrailKeys].[CurrentProject] rows for one system and one cylinder ID.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(516, "Create Stored Procedure [AuditTrailKeys].[GetAuditTrailByKey]")]
    public class DBUpdate_516 : DBUpdateBase
    {
        public DBUpdate_516()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The filter is on fnCylinderID, not fnKeyTaskID, so callers pass a cylinder ID here.
            // Both parameters are required, and rows arrive in no fixed order since there is no
            // ORDER BY.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailKeys].[GetAuditTrailByKey] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailKeys_GetAuditTrailByKey] 
	@fnSystemID INT,
	@fnCylinderID INT
AS
BEGIN
	SET NOCOUNT ON;
        
	SELECT * FROM [AuditTrailKeys].CurrentProject WHERE fnSystemID = @fnSystemID AND fnCylinderId = @fnCylinderID
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
