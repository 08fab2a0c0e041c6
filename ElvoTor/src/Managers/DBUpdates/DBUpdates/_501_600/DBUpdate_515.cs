/*
 * Installs dbo.AuditTrailCylinders_GetAuditTrailByCylinder, which returns the main cylinder audit
 * rows of one system and cylinder pair.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(515, "Create Stored Procedure [AuditTrailCylinders].[GetAuditTrailByCylinder]")]
    public class DBUpdate_515 : DBUpdateBase
    {
        public DBUpdate_515()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Both parameters are required and have no defaults. Only the main table is read, not
            // CurrentProject_Temp. Because the SELECT has no ORDER BY, the entries come back in no
            // guaranteed order.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailCylinders].[GetAuditTrailByCylinder] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailCylinders_GetAuditTrailByCylinder] 
	@fnSystemID INT,
	@fnCylinderID INT
AS
BEGIN
	SET NOCOUNT ON;
        
	SELECT * FROM [AuditTrailCylinders].CurrentProject WHERE fnSystemID = @fnSystemID AND fnCylinderId = @fnCylinderID
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
