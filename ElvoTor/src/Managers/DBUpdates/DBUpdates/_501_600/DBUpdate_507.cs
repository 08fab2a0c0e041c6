/*
 * Redefines dbo.cylinders_UpdateCylinder, which overwrites one cylinder row in
 * [cylinders].[CurrentProject] with the passed values and returns that row. Execute sends the full
 * CREATE OR ALTER text once.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(507, "Change Stored Procedure [cylinders].[UpdateCylinder]")]
    public class DBUpdate_507 : DBUpdateBase
    {
        public DBUpdate_507()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The UPDATE matches system and cylinder ID together, so a cylinder ID passed with the
            // wrong system changes nothing. The closing SELECT filters on cylinder ID alone and
            // still returns the row. Each call stamps fnTimestamp with GETDATE() and resets
            // fbEntryDisabled to 0. Every listed column is overwritten, so parameters left at
            // their defaults replace stored values: the binary arrays, representation and
            // legal-key fields become NULL, lock type becomes 25 and lock mode becomes 0.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [cylinders].[UpdateCylinder]               
 *=========================================== */
create or alter   PROCEDURE [dbo].[cylinders_UpdateCylinder]
	@fnCylinderID		INT,
	@fnSystemID			INT,
	@fcType				NVARCHAR(1), 
	@fnUserID			INT,
	@fdDecoding			DATETIME,
	@fnNotes			NVARCHAR(100),
	@fnPinLength		TINYINT,
	@fnKeyPinNumber		TINYINT,
	@fnStatus			TINYINT,
	@fnDataDownload		SMALLINT,
	@fnDataUpload		SMALLINT,
	@fnDataNewKey		SMALLINT,
	@fnDataRemove		SMALLINT,
	@fnReferingToCylinderID INT, 
    @fnLockType		SMALLINT = 25,
    @fnLockMode		SMALLINT = 0,
    @fcStatusChangedNotes NVARCHAR(100) = NULL,
    @farBlockedCylinders varbinary(1024) = null,
    @farOffsets		varbinary(1024) = null, 
    @farTableAssembly varbinary(1024) = null,
	@farListSizesA varbinary(1024) = null,
	@farListSizesB varbinary(1024) = null,
	@farMecaShaftsBlocked varbinary(32) = null, 
    @farMecaWafersNotBlocked varbinary(32) = null,         
    @fcCylinderRepresentation VARCHAR(50) = null,
    @fnDefaultKeyTypeID INT = NULL,
    @fnLegalKeyTaskID INT = NULL,
    @foLegalDelegationArguments VARCHAR(255) = NULL
AS
BEGIN
	SET NOCOUNT ON;

	-- Update the information
    UPDATE [cylinders].[CurrentProject] SET
 		fcType = @fcType,
 		fnUserID = @fnUserID,
 		fnDataDownload = @fnDataDownload,
 		fnDataUpload = @fnDataUpload,
 		fnDataNewKey = @fnDataNewKey,
 		fnDataRemove = @fnDataRemove,
        fnLockType = @fnLockType,
        fnLockMode = @fnLockMode,
 		fdDecodingDate = @fdDecoding,
 		fnNotes = @fnNotes,
 		fnPinLength = @fnPinLength,   
		fnKeyPinNumber = @fnKeyPinNumber,   
		fnStatus = @fnStatus , 
		fnTimestamp = GETDATE(),
		fbEntryDisabled = 0,
		fnReferingToCylinderID = @fnReferingToCylinderID,
		farBlockedCylinders = @farBlockedCylinders,
		farOffsets = @farOffsets,
        farTableAssembly = @farTableAssembly,
		farListSizesA = @farListSizesA,
		farListSizesB = @farListSizesB,
		farMecaShaftsBlocked = @farMecaShaftsBlocked,
		farMecaWafersNotBlocked = @farMecaWafersNotBlocked,
		fcCylinderRepresentation = @fcCylinderRepresentation,
        fnDefaultKeyTypeID = @fnDefaultKeyTypeID,
		fnLegalKeyTaskID = @fnLegalKeyTaskID,
		foLegalDelegationArguments = @foLegalDelegationArguments
    WHERE fnSystemID = @fnSystemID and fnCylinderID = @fnCylinderID;

	SELECT * FROM [cylinders].[CurrentProject] WHERE fnCylinderID = @fnCylinderID;	

	RETURN 0
END";
            // Running the batch here only creates or replaces the procedure. No cylinder row
            // changes until the procedure itself is called, and its RETURN 0 is a return code,
            // separate from the SELECT result set.
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
