/*
 * Installs dbo.AuditTrailCylinders_CreateAuditTrailItem, which records one cylinder audit entry in
 * both tables of update 510 and returns the temp copy.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(517, "Create Stored Procedure [AuditTrailCylinders].[CreateAuditTrailItem]")]
    public class DBUpdate_517 : DBUpdateBase
    {
        public DBUpdate_517()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The first INSERT has no column list, so its eight values follow the main table's
            // columns after the identity, ending with an empty foIDKEYOutPut. SCOPE_IDENTITY()
            // then yields the new main ID, which becomes the temp row's ID. The temp table has no
            // identity, so the final SELECT's SCOPE_IDENTITY() still returns that ID. Example:
            // main ID 42 gives temp row 42, which is selected back.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [AuditTrailCylinders].[CreateAuditTrailItem] 
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[AuditTrailCylinders_CreateAuditTrailItem]
	@fnSystemID INT,
	@fnCylinderID INT,
	@fnUserID INT,
	@fnMasterID INT,
	@fcType VARCHAR(1),
	@foSoftwareCode VARCHAR(1999)
AS
BEGIN
	SET NOCOUNT ON;

	DECLARE @dt DATETIME = GETDATE();
	DECLARE @fnNewAuditTrailCylinderTempID INT;
	DECLARE @fnNewAuditTrailCylinderID INT;
	
	INSERT INTO [AuditTrailCylinders].[CurrentProject] VALUES(
		@fnSystemID,
		@fnCylinderID,
		@fnUserID,
		@fnMasterID,
		@fcType,
		@foSoftwareCode,
		@dt,
		'')

    	SET @fnNewAuditTrailCylinderID = SCOPE_IDENTITY();

	INSERT INTO [AuditTrailCylinders].[CurrentProject_Temp] VALUES(
		@fnNewAuditTrailCylinderID,
		@fnSystemID,
		@fnCylinderID,
		@fnUserID,
		@fnMasterID,
		@fcType,
		@foSoftwareCode,
		@dt,
		@dt,
		'',
		1)

    	SELECT * FROM [AuditTrailCylinders].[CurrentProject_Temp] WHERE fnAuditTrailCylinderTempID =  SCOPE_IDENTITY();

END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
