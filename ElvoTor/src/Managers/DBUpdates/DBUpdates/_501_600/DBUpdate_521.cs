/*
 * Installs dbo.AuditTrailCylinders_GetAuditTrailBySystem, which returns every main cylinder audit
 * row of one system.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(521, "Create Stored Procedure [AuditTrailCylinders].[GetAuditTrailBySystem]")]
    public class DBUpdate_521 : DBUpdateBase
    {
        public DBUpdate_521()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Only the main table is read, not CurrentProject_Temp. The system filter is the
            // leading column of the index from update 513, and the rows have no guaranteed order.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailCylinders].[GetAuditTrailBySystem] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailCylinders_GetAuditTrailBySystem] 
	@fnSystemID INT
AS
BEGIN
	SET NOCOUNT ON;
        
	SELECT * FROM [AuditTrailCylinders].[CurrentProject] WHERE fnSystemId = @fnSystemID;
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
