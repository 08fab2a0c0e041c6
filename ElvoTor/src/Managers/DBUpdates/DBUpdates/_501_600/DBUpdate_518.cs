/*
 * Installs dbo.AuditTrailKeys_CreateAuditTrailItem, which writes one key audit entry to the main
 * and temp tables of update 512 and returns the temp row.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(518, "Create Stored Procedure [AuditTrailKeys].[CreateAuditTrailItem]")]
    public class DBUpdate_518 : DBUpdateBase
    {
        public DBUpdate_518()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Both positional INSERTs rely on the table column order from update 512. The main
            // row's identity, read through SCOPE_IDENTITY(), becomes fnAuditTrailKeyTempID. The
            // temp insert creates no new identity, so the closing SELECT finds that same row. Both
            // rows share one @dt value, and the temp row starts with fnRecordStatus 1.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailKeys].[CreateAuditTrailItem] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailKeys_CreateAuditTrailItem]
	@fnSystemID INT,
	@fnCylinderID INT,
	@fnUserID INT,
	@fnMasterID INT,
	@fnKeyTaskID INT,
	@foKeyCode VARCHAR(1999)
AS
BEGIN
	SET NOCOUNT ON;

	DECLARE @dt DATETIME = GETDATE();
	DECLARE @fnNewAuditTrailKeyTempID INT;
	DECLARE @fnNewAuditTrailKeyID INT;
	
	INSERT INTO [AuditTrailKeys].[CurrentProject] VALUES(
		@fnSystemID,
		@fnCylinderID,
		@fnUserID,
		@fnMasterID,
		@fnKeyTaskID,
		@foKeyCode,
		@dt,
		'')

    	SET @fnNewAuditTrailKeyID = SCOPE_IDENTITY();

	INSERT INTO [AuditTrailKeys].[CurrentProject_Temp] VALUES(
		@fnNewAuditTrailKeyID,
		@fnSystemID,
		@fnCylinderID,
		@fnUserID,
		@fnMasterID,
		@fnKeyTaskID,
		@foKeyCode,
		@dt,
		@dt,
		'',
		1)

    	SELECT * FROM [AuditTrailKeys].[CurrentProject_Temp] WHERE fnAuditTrailKeyTempID = SCOPE_IDENTITY();

END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
