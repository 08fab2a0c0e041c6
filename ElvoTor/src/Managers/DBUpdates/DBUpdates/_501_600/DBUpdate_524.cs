/*
 * Installs dbo.AuditTrailKeys_DeleteAuditTrailBySystem, which removes every main key audit row of
 * one system and then returns an empty result set.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(524, "Create Stored Procedure [AuditTrailKeys].[DeleteAuditTrailBySystem]")]
    public class DBUpdate_524 : DBUpdateBase
    {
        public DBUpdate_524()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // [AuditTrailKeys].[CurrentProject_Temp] is not touched, so its rows for the system
            // remain. The zero-row SELECT gives callers the table's column layout, and SET NOCOUNT
            // ON hides the number of deleted rows.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailKeys].[DeleteAuditTrailBySystem] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailKeys_DeleteAuditTrailBySystem] 
	@fnSystemID INT
AS
BEGIN
	SET NOCOUNT ON;

        
	DELETE [AuditTrailKeys].[CurrentProject] WHERE fnSystemId = @fnSystemID;
	SELECT * FROM [AuditTrailKeys].[CurrentProject] WHERE 0=1;		-- Returns empty cursor
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
