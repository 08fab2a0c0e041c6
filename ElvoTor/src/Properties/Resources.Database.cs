// SQL texts, procedure and field names that the DB updates 539 to 591 use.
namespace ElvoTor.Properties
{
    public static partial class Resources
    {
        public const string CLIQSecInfo = "CLIQSecInfo";

        public const string SP_CreateCLIQSecInfoBySystem = @"CREATE PROCEDURE [cliqSecInfo].[CreateInfo]
	@IDSystem INT,
	@CLIQSecInfo VARBINARY(MAX)
AS
BEGIN
	INSERT INTO [cliqSecInfo].[CLIQSecInfo] (IDSystem, CLIQSecInfo) VALUES (@IDSystem, @CLIQSecInfo);
END";

        public const string ALT_BackupStorageFileNamesBySystem = @"SELECT IDSystem FROM [backwardsStorage].[Documents] ORDER BY IDSystem;";

        public const string FROMALT_SetCLIQSecureInfoPID = "[cliqSecInfo].[CreateInfo]";

        public const string FROMALT_GetRandomModifierIDByFileAndHLAndML = @"SELECT [ID] FROM [aesRandomModifiers].[AESRandomModifiers]
WHERE [IDBackupStorageFileName] = @IDBackupStorageFileName AND [IDLockTypeHardLock] = @IDLockTypeHardLock AND [IDLockTypeMechLock] = @IDLockTypeMechLock;";

        public const string FROMALT_SetCryptoKeyIDExternalByFile = @"UPDATE [cKeys].[CKeys] SET [IDExternal] = @IDExternal
WHERE [IDBackupStorageFileName] = @IDBackupStorageFileName AND [IDRandomModifier] = @IDRandomModifier;";

        public const string SP_UpdateCLIQSecInfoBySystem = @"CREATE PROCEDURE [cliqSecInfo].[UpdateInfo]
	@IDSystem INT,
	@CLIQSecInfo VARBINARY(MAX)
AS
BEGIN
	UPDATE [cliqSecInfo].[CLIQSecInfo] SET CLIQSecInfo = @CLIQSecInfo WHERE IDSystem = @IDSystem;
END";

        public const string SP_GetCLIQSecInfoBySystem = @"CREATE PROCEDURE [cliqSecInfo].[GetInfoBySystem]
	@IDSystem INT
AS
BEGIN
	SET NOCOUNT ON;
	SELECT CLIQSecInfo FROM [cliqSecInfo].[CLIQSecInfo] WHERE IDSystem = @IDSystem;
END";

        public const string SP_DeleteCLIQSecInfoBySystem = @"CREATE PROCEDURE [cliqSecInfo].[DeleteInfoBySystem]
	@IDSystem INT
AS
BEGIN
	DELETE [cliqSecInfo].[CLIQSecInfo] WHERE IDSystem = @IDSystem;
END";

        public const string ALT_CLIQSecInfo_Index = @"CREATE NONCLUSTERED INDEX [IX_CLIQSecInfo_IDSystem]
	ON [cliqSecInfo].[CLIQSecInfo]([IDSystem] ASC);";

        public const string ALT_AuditTrailKeys_IDCKey = @"ALTER TABLE [AuditTrailKeys].[CurrentProject]
	ADD [IDCKey] INT NULL;";

        public const string SP_CreateAuditTrailKeysItem_IDCKey = @"CREATE OR ALTER PROCEDURE [AuditTrailKeys].[CreateAuditTrailItem]
	@fnSystemID INT,
	@fnCylinderID INT,
	@fnUserID INT,
	@fnMasterID INT,
	@fnKeyTaskID INT,
	@foKeyCode VARCHAR(1999),
	@IDCKey INT = NULL
AS
BEGIN
	SET NOCOUNT ON;
	DECLARE @dt DATETIME = GETDATE();
	DECLARE @fnNewAuditTrailKeyID INT;
	INSERT INTO [AuditTrailKeys].[CurrentProject] (fnSystemID, fnCylinderID, fnUserID, fnMasterID, fnKeyTaskID, foKeyCode, fdTimestamp, foIDKEYOutPut, IDCKey)
	VALUES (@fnSystemID, @fnCylinderID, @fnUserID, @fnMasterID, @fnKeyTaskID, @foKeyCode, @dt, '', @IDCKey);
	SET @fnNewAuditTrailKeyID = SCOPE_IDENTITY();
	INSERT INTO [AuditTrailKeys].[CurrentProject_Temp] VALUES (@fnNewAuditTrailKeyID, @fnSystemID, @fnCylinderID, @fnUserID, @fnMasterID, @fnKeyTaskID, @foKeyCode, @dt, @dt, '', 1);
	SELECT * FROM [AuditTrailKeys].[CurrentProject_Temp] WHERE fnAuditTrailKeyTempID = @fnNewAuditTrailKeyID;
END";

        public const string SP_CreateAuditTrailKeysItem = @"CREATE OR ALTER PROCEDURE [AuditTrailKeys].[CreateAuditTrailItem]
	@fnSystemID INT,
	@fnCylinderID INT,
	@fnUserID INT,
	@fnMasterID INT,
	@fnKeyTaskID INT,
	@foKeyCode VARCHAR(1999),
	@IDCKey INT = NULL
AS
BEGIN
	SET NOCOUNT ON;
	DECLARE @dt DATETIME = GETDATE();
	DECLARE @ID INT;
	INSERT INTO [AuditTrailKeys].[CurrentProject] (fnSystemID, fnCylinderID, fnUserID, fnMasterID, fnKeyTaskID, foKeyCode, fdTimestamp, foIDKEYOutPut, IDCKey)
	VALUES (@fnSystemID, @fnCylinderID, @fnUserID, @fnMasterID, @fnKeyTaskID, @foKeyCode, @dt, '', @IDCKey);
	SET @ID = SCOPE_IDENTITY();
	INSERT INTO [AuditTrailKeys].[CurrentProject_Temp] VALUES (@ID, @fnSystemID, @fnCylinderID, @fnUserID, @fnMasterID, @fnKeyTaskID, @foKeyCode, @dt, @dt, '', 1);
	SELECT @ID AS ID;
END";

        public const string ALT_AuditTrailKeys_ResetColumns = @"DELETE FROM [columns].[Columns] WHERE [Collection] = 26;";

        public const string ALT_AuditTrailCylinders_IDCKey = @"ALTER TABLE [AuditTrailCylinders].[CurrentProject]
	ADD [IDCKey] INT NULL;";

        public const string SP_CreateAuditTrailCylindersItem = @"CREATE OR ALTER PROCEDURE [AuditTrailCylinders].[CreateAuditTrailItem]
	@fnSystemID INT,
	@fnCylinderID INT,
	@fnUserID INT,
	@fnMasterID INT,
	@fcType VARCHAR(1),
	@foSoftwareCode VARCHAR(1999),
	@IDCKey INT = NULL
AS
BEGIN
	SET NOCOUNT ON;
	DECLARE @dt DATETIME = GETDATE();
	DECLARE @ID INT;
	INSERT INTO [AuditTrailCylinders].[CurrentProject] (fnSystemID, fnCylinderID, fnUserID, fnMasterID, fcType, foSoftwareCode, fdTimestamp, foIDKEYOutPut, IDCKey)
	VALUES (@fnSystemID, @fnCylinderID, @fnUserID, @fnMasterID, @fcType, @foSoftwareCode, @dt, '', @IDCKey);
	SET @ID = SCOPE_IDENTITY();
	INSERT INTO [AuditTrailCylinders].[CurrentProject_Temp] VALUES (@ID, @fnSystemID, @fnCylinderID, @fnUserID, @fnMasterID, @fcType, @foSoftwareCode, @dt, @dt, '', 1);
	SELECT @ID AS ID;
END";

        public const string ALT_Jobs_DeleteExtraData = @"IF COL_LENGTH('[jobs].[CurrentProject]','fcExtraData') IS NOT NULL
BEGIN
	ALTER TABLE [jobs].[CurrentProject] DROP COLUMN [fcExtraData];
END";

        public const string ALT_Jobs_ExtraData = @"ALTER TABLE [jobs].[CurrentProject]
	ADD [fcExtraData] VARBINARY(MAX) NULL;";

        public const string SP_CreateJob = @"CREATE OR ALTER PROCEDURE [jobs].[CreateJob]
	@fnJobID INT,
	@fnType SMALLINT,
	@fcName nvarchar(60),
	@fnSystemID INT,
	@fcParameters NVARCHAR(MAX) = null,
	@fcResult NVARCHAR(MAX) = null,
	@fcExtraData VARBINARY(MAX) = null,
	@fnValue1 INT = 0,
	@fnValue2 INT = 0,
	@fnValue3 INT = 0,
	@fnValue4 INT = 0,
	@ffValue1 FLOAT = 0,
	@ffValue2 FLOAT = 0,
	@ffValue3 FLOAT = 0,
	@ffValue4 FLOAT = 0
AS
BEGIN
	SET NOCOUNT ON;
	INSERT INTO [jobs].[CurrentProject] (fnJobID, fnType, fcName, fnSystemID, fcParameters, fcResult, fcExtraData, fnValue1, fnValue2, fnValue3, fnValue4, ffValue1, ffValue2, ffValue3, ffValue4)
	VALUES (@fnJobID, @fnType, @fcName, @fnSystemID, @fcParameters, @fcResult, @fcExtraData, @fnValue1, @fnValue2, @fnValue3, @fnValue4, @ffValue1, @ffValue2, @ffValue3, @ffValue4);
	SELECT * FROM [jobs].[CurrentProject] WHERE fnJobID = @fnJobID;
END";

        public const string ALT_AuditTrailCylinders_ResetColumns = @"DELETE FROM [columns].[Columns] WHERE [Collection] = 25;";

        public const string SP_UpdateDocument = @"CREATE PROCEDURE [backwardsStorage].[UpdateDocument]
	@IDSystem INT,
	@LastDocumentType TINYINT,
	@LastDocumentData VARBINARY(MAX)
AS
BEGIN
	UPDATE [backwardsStorage].[Documents] SET LastDocumentType = @LastDocumentType, LastData = @LastDocumentData WHERE IDSystem = @IDSystem;
END";

        public const string ALT_CKeys_IDExternal = @"ALTER TABLE [cKeys].[CKeys]
	ADD [IDExternal] VARCHAR(36) NULL;";

        public const string SP_CreateCryptoKey = @"CREATE OR ALTER PROCEDURE [cKeys].[CreateCKey]
@ID NVARCHAR(50),
@IDCyls NVARCHAR(50),
@IDHandIns NVARCHAR(50),
@IDHandOuts NVARCHAR(50),
@IDSystems NVARCHAR(50),
@NumberOfCylinders INT,
@TypeOfCylinders INT,
@SoftwareCylinders BIT,
@Status INT,
@Digipad BIT,
@BaseValue INT,
@DateTimeCreated DATETIMEOFFSET,
@DateTimeCreatedTimeZoneOffset INT,
@SoftwareCylindersLeft BIT,
@SoftwareCylindersRight BIT,
@IDHandInUSB INT,
@IDExternal VARCHAR(36) = NULL
AS
BEGIN
SET NOCOUNT ON;
IF(@ID = '') SET @ID = NULL;
INSERT INTO [cKeys].[CKeys]([ID], [IDCyls], [IDHandIns], [IDHandOuts], [IDSystems], [NumberOfCylinders], [TypeOfCylinders], [SoftwareCylinders], [Status], [Digipad], [BaseValue], [DateTimeCreated], [DateTimeCreatedTimeZoneOffset], [SoftwareCylindersLeft], [SoftwareCylindersRight], [DateTimeLastCredit], [DateTimeBlocked], [IDHandInUSB], [IDExternal])
VALUES (@ID, @IDCyls, @IDHandIns, @IDHandOuts, @IDSystems, @NumberOfCylinders, @TypeOfCylinders, @SoftwareCylinders, @Status, @Digipad, @BaseValue, @DateTimeCreated, @DateTimeCreatedTimeZoneOffset, @SoftwareCylindersLeft, @SoftwareCylindersRight, NULL, NULL, @IDHandInUSB, @IDExternal);
END";

        public const string ALT_KeyLines_Status = @"ALTER TABLE [keyLines].[KeyLines]
	ADD [Status] TINYINT NULL;";

        public const string ALT_KeyGroups_Status = @"ALTER TABLE [keyGroups].[KeyGroups]
	ADD [Status] TINYINT NULL;";

        public const string DATA_UpdateKeyLines = @"UPDATE [keyLines].[KeyLines] SET [Status] = 0;";

        public const string DATA_UpdateKeyGroups = @"UPDATE [keyGroups].[KeyGroups] SET [Status] = 0;";

        public const string SP_CreateKeyLine = @"CREATE OR ALTER PROCEDURE [keyLines].[CreateKeyLine]
   @Idk INT
  ,@IdkCylinderSystem INT
  ,@CylinderType int
  ,@Marking varchar (100)
  ,@ProjectIdk INT
  ,@AltMarking varchar (100)
  ,@OutIdk INT OUT
  ,@Status TINYINT = 0
AS
BEGIN
  INSERT INTO [keyLines].[KeyLines]
  (
   Idk
  ,IdkCylinderSystem
  ,CylinderType
  ,Marking
  ,ProjectIdk
  ,AltMarking
  ,Status
  ) VALUES (
   @Idk
  ,@IdkCylinderSystem
  ,@CylinderType
  ,@Marking
  ,@ProjectIdk
  ,@AltMarking
  ,@Status)
  SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public const string SP_CreateKeyGroup = @"CREATE OR ALTER PROCEDURE [keyGroups].[CreateKeyGroup]
   @Idk INT
  ,@IdkSystem INT
  ,@CylinderType int
  ,@KeyGroup INT
  ,@CLIQFCode INT
  ,@ProjectIdk INT
  ,@CLIQGroupName varchar (100)
  ,@OutIdk INT OUT
  ,@Status TINYINT = 0
AS
BEGIN
  INSERT INTO [keyGroups].[KeyGroups]
  (
   Idk
  ,IdkSystem
  ,CylinderType
  ,KeyGroup
  ,CLIQFCode
  ,ProjectIdk
  ,CLIQGroupName
  ,Status
  ) VALUES (
   @Idk
  ,@IdkSystem
  ,@CylinderType
  ,@KeyGroup
  ,@CLIQFCode
  ,@ProjectIdk
  ,@CLIQGroupName
  ,@Status)
  SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public const string SP_UpdateKeyLine = @"CREATE OR ALTER PROCEDURE [keyLines].[UpdateKeyLine]
   @Idk INT
  ,@Marking varchar (100)
  ,@AltMarking varchar (100)
  ,@Status TINYINT = 0
AS
BEGIN
  UPDATE [keyLines].[KeyLines]
  SET
   Marking = @Marking
  ,AltMarking = @AltMarking
  ,Status = @Status
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

        public const string SP_UpdateKeyGroup = @"CREATE OR ALTER PROCEDURE [keyGroups].[UpdateKeyGroup]
   @Idk INT
  ,@CLIQGroupName varchar (100)
  ,@Status TINYINT = 0
AS
BEGIN
  UPDATE [keyGroups].[KeyGroups]
  SET
   CLIQGroupName = @CLIQGroupName
  ,Status = @Status
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

        public const string DK_DeleteConfigurationColumns = @"DELETE FROM [columns].[Columns] WHERE [Collection] = 22;";

        public const string SP_GetSoftware = @"CREATE PROCEDURE [aesSoftware].[GetSoftware] @RIDSystem INT AS SELECT * FROM [aesSoftware].[AES_System_Software] WHERE Idk = @RIDSystem;";

        public const string SP_GetSystem = @"CREATE PROCEDURE [aesSystems].[GetSystem] @RIDSystem INT AS SELECT * FROM [aesSystems].[AES_Systems] WHERE Idk = @RIDSystem;";

        public const string SP_GetSystemKeysBySystem = @"CREATE PROCEDURE [aesSystemKeys].[GetSystemKeysBySystem] @RIDSystem INT AS SELECT * FROM [aesSystemKeys].[AES_SystemKeys] WHERE IDSystem = @RIDSystem;";

        public const string SP_GetGroupsBySystem = @"CREATE PROCEDURE [aesGroups].[GetGroupsBySystem] @RIDSystem INT AS SELECT * FROM [aesGroups].[AESGroups] WHERE IDSystem = @RIDSystem;";

        public const string SP_GetCryptoKeysBySystem = @"CREATE PROCEDURE [aesCryptoKeys].[GetCryptoKeysBySystem] @RIDSystem INT AS SELECT * FROM [aesCryptoKeys].[AESCryptoKeys] WHERE IDSystem = @RIDSystem;";

        public const string SP_GetRandomModifiersBySystem = @"CREATE PROCEDURE [aesRandomModifiers].[GetRandomModifiersBySystem] @RIDSystem INT AS SELECT * FROM [aesRandomModifiers].[AESRandomModifiers] WHERE IDSystem = @RIDSystem;";

        public const string ALT_Configuration_NotifyBackupRemindersBackupScheduleData = @"ALTER TABLE [configuration].[configuration]
	ADD [NotifyBackupReminders] BIT NOT NULL DEFAULT(0),
	    [BackupScheduleData] VARBINARY(MAX) NULL;";

        public const string SP_UpdateConfiguration_BackupReminders = @"ALTER PROCEDURE [configuration].[UpdateConfiguration](
	@NAME								NVARCHAR(50),
	@ADDRESS							NVARCHAR(50),
	@ZIPCODE							NVARCHAR(10),
	@CITY								NVARCHAR(30),
	@PROVINCE							NVARCHAR(30),
	@COUNTRY							NVARCHAR(30),
	@PHONE								NVARCHAR(35),
	@EMAIL								NVARCHAR(100),
	@LOGO								VARBINARY(MAX),
	@AA_CODE							TINYINT,
	@TIME_FORMAT						TINYINT,
	@DATE_FORMAT						TINYINT,
	@HAND_IN_DEFAULT_DAYS				INTEGER,
	@EMPLOYEE_VALIDITY_DEFAULT_DAYS		INTEGER,
	@ALLOW_USER_TO_CONFIGURE_DST		BIT,
	@NOTIFY_OVERDUE_KEYS				BIT,
	@NOTIFY_OVERDUE_EMPLOYEES			BIT,
	@NOTIFY_OVERDUE_VISITORS			BIT,
	@ALLOW_EDITING_ALTERNATIVE_MARKINGS	BIT,
	@NOTIFY_BACKUP_REMINDERS			BIT = 0,
	@BACKUP_REMINDERS					VARBINARY(MAX) = NULL
) AS
	UPDATE [configuration].[Configuration] SET
	[CompanyDataName]=@NAME,
	[CompanyDataAddress]=@ADDRESS,
	[CompanyDataZipCode]=@ZIPCODE,
	[CompanyDataCity]=@CITY,
	[CompanyDataProvince]=@PROVINCE,
	[CompanyDataCountry]=@COUNTRY,
	[CompanyDataPhone]=@PHONE,
	[CompanyDataEmail]=@EMAIL,
	[CompanyDataLogo]=@LOGO,
	[AACode]=@AA_CODE,
	[TimeFormat]=@TIME_FORMAT,
	[DateFormat]=@DATE_FORMAT,
	[HandInDefaultDays]=@HAND_IN_DEFAULT_DAYS,
	[EmployeeValidityDefaultDays]=@EMPLOYEE_VALIDITY_DEFAULT_DAYS,
	[AllowUserConfigureDST]=@ALLOW_USER_TO_CONFIGURE_DST,
	[NotifyOverdueKeys]=@NOTIFY_OVERDUE_KEYS,
	[NotifyOverdueEmployees]=@NOTIFY_OVERDUE_EMPLOYEES,
	[NotifyOverdueVisitors]=@NOTIFY_OVERDUE_VISITORS,
	[AllowEditingAltMarkings]=@ALLOW_EDITING_ALTERNATIVE_MARKINGS,
	[NotifyBackupReminders]=@NOTIFY_BACKUP_REMINDERS,
	[BackupScheduleData]=@BACKUP_REMINDERS;";

        public const string ALT_Configuration_LastBackupRemindersGeneratedDateTime = @"ALTER TABLE [configuration].[configuration]
	ADD [LastBackupRemindersGeneratedDateTime] DATETIME NULL;";

        public const string SP_UpdateConfiguration = @"ALTER PROCEDURE [configuration].[UpdateConfiguration](
	@NAME								NVARCHAR(50),
	@ADDRESS							NVARCHAR(50),
	@ZIPCODE							NVARCHAR(10),
	@CITY								NVARCHAR(30),
	@PROVINCE							NVARCHAR(30),
	@COUNTRY							NVARCHAR(30),
	@PHONE								NVARCHAR(35),
	@EMAIL								NVARCHAR(100),
	@LOGO								VARBINARY(MAX),
	@AA_CODE							TINYINT,
	@TIME_FORMAT						TINYINT,
	@DATE_FORMAT						TINYINT,
	@HAND_IN_DEFAULT_DAYS				INTEGER,
	@EMPLOYEE_VALIDITY_DEFAULT_DAYS		INTEGER,
	@ALLOW_USER_TO_CONFIGURE_DST		BIT,
	@NOTIFY_OVERDUE_KEYS				BIT,
	@NOTIFY_OVERDUE_EMPLOYEES			BIT,
	@NOTIFY_OVERDUE_VISITORS			BIT,
	@ALLOW_EDITING_ALTERNATIVE_MARKINGS	BIT,
	@NOTIFY_BACKUP_REMINDERS			BIT = 0,
	@BACKUP_REMINDERS					VARBINARY(MAX) = NULL,
	@LAST_BACKUP_REMINDERS_GENERATED_DATETIME	DATETIME = NULL
) AS
	UPDATE [configuration].[Configuration] SET
	[CompanyDataName]=@NAME,
	[CompanyDataAddress]=@ADDRESS,
	[CompanyDataZipCode]=@ZIPCODE,
	[CompanyDataCity]=@CITY,
	[CompanyDataProvince]=@PROVINCE,
	[CompanyDataCountry]=@COUNTRY,
	[CompanyDataPhone]=@PHONE,
	[CompanyDataEmail]=@EMAIL,
	[CompanyDataLogo]=@LOGO,
	[AACode]=@AA_CODE,
	[TimeFormat]=@TIME_FORMAT,
	[DateFormat]=@DATE_FORMAT,
	[HandInDefaultDays]=@HAND_IN_DEFAULT_DAYS,
	[EmployeeValidityDefaultDays]=@EMPLOYEE_VALIDITY_DEFAULT_DAYS,
	[AllowUserConfigureDST]=@ALLOW_USER_TO_CONFIGURE_DST,
	[NotifyOverdueKeys]=@NOTIFY_OVERDUE_KEYS,
	[NotifyOverdueEmployees]=@NOTIFY_OVERDUE_EMPLOYEES,
	[NotifyOverdueVisitors]=@NOTIFY_OVERDUE_VISITORS,
	[AllowEditingAltMarkings]=@ALLOW_EDITING_ALTERNATIVE_MARKINGS,
	[NotifyBackupReminders]=@NOTIFY_BACKUP_REMINDERS,
	[BackupScheduleData]=@BACKUP_REMINDERS,
	[LastBackupRemindersGeneratedDateTime]=@LAST_BACKUP_REMINDERS_GENERATED_DATETIME;";

        public const string ALT_Users_UserRights = @"ALTER TABLE [dbo].[Users]
	ADD [UserRights] VARBINARY(MAX) NULL;";

        public const string SP_SetUserRights = @"CREATE PROCEDURE [users].[SetUserRights]
	@IDSystem INT,
	@ID INT,
	@UserRights VARBINARY(MAX)
AS
BEGIN
	UPDATE [dbo].[Users] SET [UserRights] = @UserRights WHERE [IDSystem] = @IDSystem AND [ID] = @ID;
END";

        public const string SP_GetUserRights = @"CREATE PROCEDURE [users].[GetUserRights]
	@IDSystem INT,
	@ID INT
AS
BEGIN
	SET NOCOUNT ON;
	SELECT [UserRights] FROM [dbo].[Users] WHERE [IDSystem] = @IDSystem AND [ID] = @ID;
END";

        public const string SP_GetBackupReminderNotificationsBySystem = @"CREATE PROCEDURE [backupReminderNotifications].[GetBackupReminderNotificationsBySystem]
	@IDSystem INT
AS
BEGIN
	SET NOCOUNT ON;
	SELECT * FROM [backupReminderNotifications].[BackupReminderNotifications] WHERE IDSystem = @IDSystem;
END";
    }
}
