/*
 * Installs the stored procedure [dbo].[configuration_CreateConfiguration] by sending its whole
 * CREATE PROCEDURE text to the database through the connection's Execute call. The C# code only
 * carries the text, and all behaviour lives in the SQL string. The procedure takes the
 * configuration settings as parameters and writes them as the single row of
 * [configuration].[configuration]. On a first run it also seeds a default user, a default system
 * and master cylinders. The text has no GO separators, since CREATE PROCEDURE must open its batch
 * and GO is a client-tool separator rather than T-SQL.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(681, "Update Stored Procedure [configuration].[CreateConfiguration] to uhandle Default Key Validity and schedule settings")]
    public class DBUpdate_681 : DBUpdateBase
    {
        public DBUpdate_681()
        {
        }

        /// <summary>
        /// Worked example: on an empty table the procedure takes a new ID from [master].[GetID] and
        /// stores 930, 760 and 1. It then calls the user and system ID procedures, whose output
        /// variables start at -2, and writes those two IDs into every seed row. On a later call
        /// with an existing row, say ID 7 and width 1024, that row is deleted and reinserted with
        /// ID 7 and width 1024, but every other column comes from the new parameters, and no seed
        /// rows are added. The seeded system stores fixed values, 20 resynch days and 3 resynch
        /// operations, rather than the procedure's parameters. It also records one cylinder,
        /// matching the single master cylinder.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Rebuilds the configuration as a single row. It first reads the current ID, window
            // size and talking flag, then deletes every row and inserts a new one;
            // fbCheckForNewSoftwareOnStartUp is always written as 0. On the first-time path it
            // sets the defaults to 930 by 760 with talking set to 1. It then seeds a default user,
            // a default system and master cylinder 1 in both cylinder tables. The cylinder inserts
            // are positional, so they depend on the current column order.
            string query = @"
/* ===========================================
 * User Defined Stored Procedure
 * ElvoTor
 * [configuration].[CreateConfiguration]      
 * Author: Alex Morgan
 * Date: 04/04/2015 
 * Modified	by pdawson - 09/02/2017
 * Adding fields FromSoftware and UseWizard
 * Modified by alex - 29/01/2020
 * Update CreateConfiguration to support default values for fnResynchDays and fnDaysBetweenResynch 
 * Modified by alex - 23/01/2023
 * Update CreateConfiguration to support CScan and Use in Access Controllers
 *========================================== */
create   PROCEDURE [dbo].[configuration_CreateConfiguration]
--Params
		@fnMasterTransponderID	INT,
		@fnCylinderPattern	INT,
		@fnResynchDays		INT= 0, 
		@fnResynchOperations	INT,
		@fnDaysBetweenResynch	INT = 0,	
		@fnAuditTrailKeys	INT,
		@fnAuditTrailCylinders	INT,
		@fnAuditTrailAccessMatrix	INT,
		@fnDayStartTime		INT, 
		@fnDayEndTime		INT,
		@fcCylinderPattern 	NVARCHAR(30),
		@fnSmartSynchActived	INT,
		@fnTimeForFullSynch	INT, 
	        @fcRfidReadTransparency CHAR(1),
	        @fnTouchPasswords	INT,
		@fnFromSoftware			SMALLINT = 0,
		@fnUseWizard			SMALLINT = 1,
		@fnAskToRememberCurrentSystem SMALLINT = 0,
		@fnSoftwareLanguageID INT = 3,
		@fnHardwareLanguageID INT = 3,
		@fnIntelliKeyID INT = NULL,
		@ffIntelliKeyMinimumBalance float = NULL,
		@fcBoundToHardwareID VARCHAR(64) = '',
		@fnActivatedCScan SMALLINT = 0,
		@fnUseAccessControllers SMALLINT = 0,
		@fnCurrentCulture SMALLINT = 1,
		@fcAnalysisDataAccessName VARCHAR(128) = null,
		@fnPollingEvents SMALLINT = NULL,
		@fnPollingCylinderStatus SMALLINT = NULL,
		@farHardwareOperationsConfig VARBINARY(2048) = NULL,
		@fnXIAutomaticBackupsFolderTypeID INT = NULL,
		@foXIAutomaticBackupsOwnFolder NVARCHAR(max) = NULL,
		@fnBackupsPermissionUserTypeID INT = NULL,
		@fnCheckArchitecture BIT = NULL,
		@fnScheduleTypeID INT = 1,
		@fnFortnightID INT = -1,
		@fnCloseSessionOnDownload BIT = 0,
		@fnCheckCylindersOnCloseSession BIT = 0,
	    @fnDefaultKeyTypeID			int = NULL,
		@fnDefaultKeyValidityHours	int = NULL,
		@fnCloseSessionOnDownloadCylinder BIT = 0,
		@fcReaderPortName VARCHAR(75) = NULL
AS
BEGIN
	DECLARE @w INT;
	DECLARE @h INT;
	DECLARE @talk SMALLINT;
	DECLARE @i INT = 0;

	DECLARE @fnConfigurationID INT; 
	SELECT @fnConfigurationID = fnConfigurationID, @w = fnLocalSystemWidth, @h = fnLocalSystemHeight, @talk = fnTalking FROM [configuration].[configuration];
	DECLARE @fnIsFirstTime SMALLINT;
	IF @fnConfigurationID IS NULL 
	BEGIN
		EXEC [master].[GetID] @fnConfigurationID OUTPUT;
		SET @fnIsFirstTime = 1;
		SET @w = 930;			-- Initialize default values...
		SET @h = 760;
		SET @talk = 1;
	END;
	ELSE
		SET @fnIsFirstTime = 0;
	-- Insert statement for the configuration using the ConfigurationID that was returned by the [master].[GetID]
	DELETE FROM [configuration].[configuration];

	INSERT INTO [configuration].[configuration] (
			fnConfigurationID, fnMasterTransponderID,	fnCylinderPattern,	
			fnResynchDays,	
			fnResynchOperations,fnDaysBetweenResynch, fnAuditTrailKeys,	
			fnAuditTrailCylinders,	 fnAuditTrailAccessMatrix ,fnDayStartTime,	
			fnDayEndTime,
			fcCylinderPattern,
			fnSmartSynchActived,	fnTimeForFullSynch, 
		        fcRfidReadTransparency,	fnTouchPasswords, fnFromSoftware, fnUseWizard, fnAskToRememberCurrentSystem,
				fnSoftwareLanguageID, fnHardwareLanguageID, fnIntelliKeyID, ffIntelliKeyMinimumBalance,fcBoundToHardwareID,
				fnActivatedCScan, fnUseAccessControllers,fnCurrentCulture, fcAnalysisDataAccessName,fnScheduleTypeID,fnFortnightID,
				fbCheckForNewSoftwareOnStartUp,fnCloseSessionOnDownload, fnCheckCylindersOnCloseSession,
			fnDefaultKeyTypeID, fnDefaultKeyValidityHours, fnCloseSessionOnDownloadCylinder, fcReaderPortName,
			fnLocalSystemWidth, fnLocalSystemHeight, fnTalking,
			fnPollingEvents, fnPollingCylinderStatus, farHardwareOperationsConfig, fnXIAutomaticBackupsFolderTypeID,
			foXIAutomaticBackupsOwnFolder, fnBackupsPermissionUserTypeID, fnCheckArchitecture)
		VALUES (@fnConfigurationID, 	
			@fnMasterTransponderID,
			@fnCylinderPattern,
			@fnResynchDays,	
			@fnResynchOperations,
			@fnDaysBetweenResynch,
			@fnAuditTrailKeys,
			@fnAuditTrailCylinders,
			@fnAuditTrailAccessMatrix,
			@fnDayStartTime,
			@fnDayEndTime,
			@fcCylinderPattern,
			@fnSmartSynchActived,
			@fnTimeForFullSynch, 
		    @fcRfidReadTransparency,
	        @fnTouchPasswords,
			@fnFromSoftware,
			@fnUseWizard,
			@fnAskToRememberCurrentSystem,
			@fnSoftwareLanguageID,
			@fnHardwareLanguageID,
			@fnIntelliKeyID,
  			@ffIntelliKeyMinimumBalance,
			@fcBoundToHardwareID,
			@fnActivatedCScan,
			@fnUseAccessControllers,
			@fnCurrentCulture,
			@fcAnalysisDataAccessName,
			@fnScheduleTypeID,
			@fnFortnightID,
			0,
			@fnCloseSessionOnDownload,
			@fnCheckCylindersOnCloseSession,
			@fnDefaultKeyTypeID,
			@fnDefaultKeyValidityHours,
			@fnCloseSessionOnDownloadCylinder,
			@fcReaderPortName,
			@w,
			@h,
			@talk,
			@fnPollingEvents,
			@fnPollingCylinderStatus,
			@farHardwareOperationsConfig,
			@fnXIAutomaticBackupsFolderTypeID,
			@foXIAutomaticBackupsOwnFolder,
			@fnBackupsPermissionUserTypeID,
			@fnCheckArchitecture);

	if @fnIsFirstTime = 1
	begin
		declare @fnUserID int = -2;
		declare @fnSystemID int = -2;
		exec [dbo].[users_GetID] @fnUserID output;
		exec dbo.[systems_GetID] @fnSystemID output;

		insert into [users].[CurrentProject]
           ([fnUserID], [fnSystemID], [fbDefaultUser], [fcName]
           ,[fcName_1]
           ,[fcName_2]
           ,[fnType]
           ,[fnAllowedKeys]
           ,[fnMinPin]
           ,[fnMaxPin]
           ,[fnKeyLockMode]
           ,[fnAccessControlled]
           ,[fnDefaultPin]
           ,[fnAccessDaysType]
           ,[fdTimestamp]
           ,[fdTimestampStart]
           ,[fdTimestampEnd]
           ,[fnTimeFormatMode]
           ,[fnMatrixMode]
           ,[fnDaysAllowedHistory]
           ,[fnISLifeStatus])
     values
           (@fnUserID, @fnSystemID, 1
           , 'DEFAULT-USER'
           , ''
           , 2
           , 0
           , null
           , null
           , 0
           , 0
           , null
           , 1
           , getdate()
           , null
           , null
           , 0
           , 0
           , 0
           , 1
		   )

		insert into [systems].[CurrentProject]
		   ([fnSystemID], [fnUserID], [fcSystemTag], [fcCustomerCode], [fcSystemCode]
		   , [fdValidityDate], [fdValidityStart], [fdValidityEnd], [fdModificationDate]
		   ,[fnNumberCylinders],[fnNumberUsers], [fnNumberGroups], [fnType], [fnTimeFormatMode]
		   , [fnMatrixMode], [fnResynchDays], [fnResynchOperations], [fnAuditTrailKeys], [fnAuditTrailCylinders], [fnAuditTrailAccessMatrix]
		   , [fnSmartSynchActivated], [fnTimeForFullSynchDays], [fnCylinderPattern]
		   , [fcName], [fbAccessControlled], [fbIgnoreMasterRelationsOnUpdate]
		   , [fbIgnoreRelationsOnUpdate], [fnDefaultDaysAllowedHistory],[fnIsLifeStatus])
		   values (@fnSystemID, @fnUserID, 'SYSTEM-TAG', '', ''
		   , getdate(), getdate(), getdate(), getdate()
		   , 1, 0, 0, 1, 0
		   , 0, 20, 3, 0, 0, 0
		   , 0, 0, 0
		   , 'DEFAULT-SYSTEM', 0, 0
		   , 0, 0, 1
		   );

		insert into [cylinders].[CurrentProject] values (1, @fnSystemID, 'M', @fnUserID, 25, getdate(),
	        1, 'MASTER', 2, 1, 0, getdate()
		  ,0, 0, 0, 0, null, getdate(), 1, 0
		  , null, null, 0, 0, null, null, NULL, NULL, NULL, NULL);

		insert into [cylinderstemp].[CurrentProject] values (1, 1, @fnSystemID, 1, 'M', 1, @fnUserID, 25, getdate(),
	        1, 'MASTER', 2, 1, getdate(), 0, 0, 0, 0, getdate()
		  , null, null, NULL, NULL, NULL, NULL, NULL)
	END

	select * from [configuration].[configuration];
END";
            // Execute is used here instead of ExecuteQuery, and its integer result is not checked.
            int r = connection
                .CreateQuery(query)
                .Execute();
        }
    }
}
