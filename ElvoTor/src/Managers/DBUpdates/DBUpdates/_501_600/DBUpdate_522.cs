/*
 * Installs dbo.AuditTrailKeys_GetAuditTrailBySystem, which returns every main key audit row
 * belonging to one system ID.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(522, "Create Stored Procedure [AuditTrailKeys].[GetAuditTrailBySystem]")]
    public class DBUpdate_522 : DBUpdateBase
    {
        public DBUpdate_522()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The temp key audit table is not consulted. fnSystemID leads the index from update
            // 514, and without ORDER BY the row order is not fixed.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailKeys].[GetAuditTrailBySystem] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailKeys_GetAuditTrailBySystem] 
	@fnSystemID INT
AS
BEGIN
	SET NOCOUNT ON;
        
	SELECT * FROM [AuditTrailKeys].[CurrentProject] WHERE fnSystemId = @fnSystemID;
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
