/*
 * Redefines dbo.cylinders_CreateCylinder so that new cylinders store farListSizesA and
 * farListSizesB in both the live [cylinders].[CurrentProject] and the
 * [cylinderstemp].[CurrentProject] tables. The procedure takes a new ID from [master].[GetID],
 * inserts the live row, then works out and writes its fnMasterID. It takes a second ID for the
 * temp row, inserts that row, checks the cylinder limits, and returns the live row and then the
 * temp row as two result sets. Execute only installs the definition.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(534, "Change Stored Procedure [cylinders].[CreateCylinder] to handle ListSizesA and ListSizesB")]
    public class DBUpdate_534 : DBUpdateBase
    {
        public DBUpdate_534()
        {
        }

        /// <summary>
        /// [master].[GetID] is called twice: once for the live fnCylinderID and once for the temp
        /// row's fnCylinderTempID, which links back through fnCylinderID. The last three parameters
        /// have no defaults and must always be supplied.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Master ID rule: for type 'M' it is the count of the system's users whose
            // fnISLifeStatus is not 3, plus one, so 3 such users give 4. Every other type takes
            // the cylinder branch. When more than one type 'C' row with fnISLifeStatus other than
            // 3 exists, it is the highest fnMasterID among such non-'M' rows plus one. Otherwise
            // it is the system's fnNumberOfUsers plus one, so 5 users give 6. The counts are taken
            // after the INSERT, so they include a new type 'C' row.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [cylinders].[CreateCylinder]               
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[cylinders_CreateCylinder]
	@fnSystemID		INT,
	@fcType			NVARCHAR(1), 
	@fnUserID		INT,
	@fdDecoding		DATETIME,
	@fnNotes		NVARCHAR(100),
	@fnPinLength		TINYINT,
	@fnKeyPinNumber		TINYINT,
	@fnStatus		TINYINT,
	@fnDataDownload		SMALLINT,
	@fnDataUpload		SMALLINT,
	@fnDataNewKey		SMALLINT,
	@fnDataRemove		SMALLINT,
	@fnStatusChangedNotes	NVARCHAR(100) = NULL,
	@fnReferingToCylinderID	INT = 0, 
        @fnLockType		SMALLINT = 25,
        @fnISLifeStatus		SMALLINT = 1,
        @farBlockedCylinders	varbinary(1024) = null,
        @farOffsets		varbinary(1024) = null, 
        @farTableAssembly	varbinary(1024) = null,
	@farListSizesA		varbinary(1024) = null,
	@farListSizesB		varbinary(1024) = null,
	@farMecaShaftsBlocked	varbinary(32) = null, 
        @farMecaWafersNotBlocked varbinary(32) = null,
        @fcCylinderRepresentation varchar(50) = null,
	@fnDefaultKeyTypeID	INT,
	@fnLegalKeyTaskID	INT,
	@foLegalDelegationArguments varchar(255)
AS
BEGIN
	SET NOCOUNT ON;

	DECLARE @fnCylinderID INT = 0;

	-- Execute stored procedure that will generate the id for the cylinder
    	EXEC [master].[GetID] @fnCylinderID OUTPUT;

	-- Insert statement for the Cylinder using the CylinderID that was returned by the [master].[GetID]
	INSERT INTO [cylinders].[CurrentProject] ( fnCylinderID,
		fnSystemID,
		fcType,
		fnUserID,
                fnLockType,
		fdDecodingDate,            
		fnISLifeStatus,
		fnNotes,
		fnPinLength,
		fnKeyPinNumber,
		fnStatus,
                fnDataDownload,
                fnDataUpload,
                fnDataNewKey,
                fnDataRemove,
		fnStatusChangedNotes,
		fnReferingToCylinderID,
		fnTimestamp,
		fbEntryDisabled,
            	farBlockedCylinders,
            	farOffsets,
		farTableAssembly,
		farListSizesA,
		farListSizesB,
                farMecaShaftsBlocked, 
                farMecaWafersNotBlocked,
		fcCylinderRepresentation,
		fnDefaultKeyTypeID,
		fnLegalKeyTaskID,
		foLegalDelegationArguments) 
	VALUES ( @fnCylinderID,
		@fnSystemID,
		@fcType,
		@fnUserID,
                @fnLockType,
		@fdDecoding,
		@fnISLifeStatus,
		@fnNotes,
		@fnPinLength,
		@fnKeyPinNumber,
		@fnStatus,
                @fnDataDownload,
                @fnDataUpload,
                @fnDataNewKey,
                @fnDataRemove,
		@fnStatusChangedNotes,
		@fnReferingToCylinderID,
		GETDATE(),
		0,
                @farBlockedCylinders,
                @farOffsets,
		@farTableAssembly,
		@farListSizesA,
		@farListSizesB,
		@farMecaShaftsBlocked,
 		@farMecaWafersNotBlocked,
		@fcCylinderRepresentation	,
		@fnDefaultKeyTypeID,
		@fnLegalKeyTaskID,
		@foLegalDelegationArguments);

	DECLARE @fnTotalCylindersInSystem int;
	DECLARE @fnTotalCylindersOfUserInSystem int;
	DECLARE @fnTotalSystemLicense int;
	DECLARE @fnMasterID int = 0;

	SELECT @fnTotalCylindersInSystem = COUNT(*) FROM [cylinders].[CurrentProject] 
		WHERE fnSystemID = @fnSystemID AND fnISLifeStatus <> 3 and fcType = 'C';

	SELECT @fnTotalCylindersOfUserInSystem = COUNT(*) FROM [cylinders].[CurrentProject] 
		WHERE fnSystemID = @fnSystemID AND fnISLifeStatus <> 3 And fcType = 'C' AND fnUserID = @fnUserID;

	SELECT @fnTotalSystemLicense = fnNumberCylinders FROM [systems].[CurrentProject] WHERE fnSystemID = @fnSystemID

	-- If is a Master Cylinder
	IF @fcType = 'M'
		BEGIN
			DECLARE @fnUsersOfTheSystemQuantity INT;
			SELECT @fnUsersOfTheSystemQuantity = COUNT(*) FROM [users].[CurrentProject] WHERE fnSystemID = @fnSystemID AND fnISLifeStatus <> 3;

			SET @fnMasterID = @fnUsersOfTheSystemQuantity + 1;
		END
	-- else is a Cylinder
	ELSE
		BEGIN
			IF @fnTotalCylindersInSystem> 1
				BEGIN
					SELECT TOP 1 @fnMasterID = fnMasterID + 1 FROM cylinders.CurrentProject 
					WHERE fnSystemID = @fnSystemID AND fnISLifeStatus <> 3 AND fcType <> 'M' order by fnMasterID DESC;
				END
			ELSE
				BEGIN
					SELECT @fnMasterID = fnNumberOfUsers + 1 FROM [systems].[CurrentProject] WHERE fnSystemID = @fnSystemID;
				END
		END

	UPDATE [cylinders].[CurrentProject] SET fnMasterID = @fnMasterID WHERE fnCylinderID = @fnCylinderID

	DECLARE @fnNextCylinderID int = 0;
    	EXEC [master].[GetID] @fnNextCylinderID OUTPUT;

	INSERT INTO [cylinderstemp].[CurrentProject] ( fnCylinderTempID,
		fnCylinderID,
		fnSystemID,
		fnMasterID,
		fcType,
		fnISAvailableID,
		fnUserID,
        fnLockType,
	    fdDecodingDate,
		fnISLifeStatus,
		fnNotes,
		fnPinLength,
		fnKeyPinNumber,
		fnStatus,
		fnTimestamp,
        fnDataDownload,
        fnDataUpload,
        fnDataNewKey,
        fnDataRemove,
		fnLastTimestamp,
		fnStatusChangedNotes,
		fnReferingToCylinderID,
		farBlockedCylinders,
		farOffsets,
        farTableAssembly,
		farListSizesA,
		farListSizesB,
		farMecaShaftsBlocked,
		farMecaWafersNotBlocked,
		fcCylinderRepresentation,
		fnDefaultKeyTypeID,
		fnLegalKeyTaskID,
		foLegalDelegationArguments) 
	VALUES ( @fnNextCylinderID,
		@fnCylinderID,
		@fnSystemID,
		@fnMasterID,
		@fcType,
		1,
		@fnUserID,
        @fnLockType,
		@fdDecoding,
		@fnISLifeStatus,
		@fnNotes,
		@fnPinLength,
		@fnKeyPinNumber,
		@fnStatus,
			GETDATE(),
        @fnDataDownload,
        @fnDataUpload,
        @fnDataNewKey,
        @fnDataRemove,
			GETDATE(),
            @fnStatusChangedNotes,
			@fnReferingToCylinderID,
            @farBlockedCylinders,
            @farOffsets,
			@farTableAssembly,
			@farListSizesA,
			@farListSizesB,
			@farMecaShaftsBlocked,
			@farMecaWafersNotBlocked,
			@fcCylinderRepresentation,
			@fnDefaultKeyTypeID,
			@fnLegalKeyTaskID,
			@foLegalDelegationArguments);

	IF @fcType = 'C'
		BEGIN
			IF @fnTotalCylindersInSystem = @fnTotalSystemLicense
				RAISERROR ( N'@@STORED_PROC_ERROR@@cylinder_OverMaximumNumberOfCylinders_Error@@ERROR_OVER_MAXIMUM_NUMBER_CYLINDERS@@ERROR_OVER@@USER_ERROR', 16,1 );
			ELSE
				BEGIN
					IF (@fnTotalCylindersOfUserInSystem > 1)
						RAISERROR ( N'@@STORED_PROC_ERROR@@cylinder_OverMaximumNumberOfCylindersOfUser_Error@@ERROR_OVER_MAXIMUM_NUMBER_CYLINDERS_OF_USER@@ERROR_OVER@@USER_ERROR', 16,1 );
	    			IF @fnMasterID > @fnTotalSystemLicense
					RAISERROR ( N'@@STORED_PROC_ERROR@@cylinder_OverMaximumNumberOfCylinders_Error@@ERROR_OVER_MAXIMUM_NUMBER_CYLINDERS@@ERROR_OVER@@USER_ERROR', 16,1 );
				END
		END

	SELECT * FROM [cylinders].[CurrentProject] WHERE fnCylinderID = @fnCylinderID;	
	SELECT * FROM [cylinderstemp].[CurrentProject] WHERE fnCylinderID = @fnCylinderID;	

	RETURN 0
END";
            // Once installed, the procedure runs its type 'C' limit checks after both inserts.
            // RAISERROR at severity 16 does not end the procedure, so the SELECTs still run and
            // the rows stay written unless the caller's transaction is rolled back. With
            // fnNumberCylinders 10, adding the tenth counted cylinder makes the total 10 and
            // raises the over-maximum error. Otherwise, a user count above 1 and a master ID above
            // 10 each raise an error, and both can fire in one call.
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
