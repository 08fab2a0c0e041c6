// SQL texts that the DB updates 425 to 479 run.
namespace ElvoTor.Managers.DBUpdates.Resources.LocalDatabase.Updates
{
    internal static class _401_450
    {
        internal const string DBUpdate_425 = @"IF EXISTS (SELECT 1 FROM sys.indexes WHERE name='IX_Columns_Main' AND object_id = OBJECT_ID('[columns].[Columns]'))
    DROP INDEX [IX_Columns_Main] ON [columns].[Columns];
CREATE UNIQUE INDEX [IX_Columns_Main] ON [columns].[Columns]([IDSystem], [IDUser], [Collection]);";

        internal const string DBUpdate_426 = @"ALTER PROCEDURE [columns].[CreateUserColumns](
	@ID_System		INTEGER,
	@ID_User		INTEGER,
	@Collection		INTEGER,
	@ColumnsData	VARBINARY(MAX)
) AS
	INSERT INTO [columns].[Columns]([IDSystem], [IDUser], [Collection], [ColumnsData])
		VALUES(@ID_System, @ID_User, @Collection, @ColumnsData);";

        internal const string DBUpdate_427 = @"ALTER PROCEDURE [columns].[DeleteColumnsByUser](
	@ID_System		INTEGER,
	@ID_User		INTEGER
) AS
	DELETE FROM [columns].[Columns] WHERE [IDSystem]=@ID_System AND [IDUser]=@ID_User;";

        internal const string DBUpdate_428 = @"ALTER PROCEDURE [columns].[GetColumnsByUser](
	@ID_System		INTEGER,
	@ID_User		INTEGER,
	@Collection		INTEGER
) AS
	SELECT [ColumnsData] FROM [columns].[Columns] WHERE [IDSystem]=@ID_System AND [IDUser]=@ID_User AND [Collection]=@Collection;";

        internal const string DBUpdate_429 = @"ALTER PROCEDURE [columns].[UpdateUserColumns](
	@ID_System		INTEGER,
	@ID_User		INTEGER,
	@Collection		INTEGER,
	@ColumnsData	VARBINARY(MAX)
) AS
	UPDATE [columns].[Columns] SET [ColumnsData]=@ColumnsData
	WHERE [IDSystem]=@ID_System AND [IDUser]=@ID_User AND [Collection]=@Collection;";

        internal const string DBUpdate_430 = @"CREATE PROCEDURE [columns].[DeleteUserColumnsBySystem](
	@ID_System		INTEGER
) AS
	DELETE FROM [columns].[Columns] WHERE [IDSystem]=@ID_System;";

        internal const string DBUpdate_431 = @"ALTER TABLE [userConfiguration].[UserConfiguration] ADD [IDSystem] INTEGER DEFAULT(0) NOT NULL;";

        internal const string DBUpdate_432 = @"DELETE FROM [userConfiguration].[UserConfiguration];";

        internal const string DBUpdate_433 = @"ALTER PROCEDURE [userConfiguration].[CreateUserConfiguration](
	@idSystem					INTEGER,
	@idUser						INTEGER,
	@LockchartHeaderExpanded	BIT,
	@LockchartSplitterLeft		FLOAT,
	@LockchartSplitterTop		FLOAT,
	@LockchartZoomValue			INTEGER,
	@LockchartFlipped			BIT
) AS
	INSERT INTO [userConfiguration].[UserConfiguration]([IDSystem], [IDUser], [HeaderExpanded], [SplitterLeft], [SplitterTop], [ZoomValue], [Flipped])
		VALUES(@idSystem, @idUser, @LockchartHeaderExpanded, @LockchartSplitterLeft, @LockchartSplitterTop, @LockchartZoomValue, @LockchartFlipped);";

        internal const string DBUpdate_434 = @"ALTER PROCEDURE [userConfiguration].[DeleteUserConfigurationByUser](
	@idSystem	INTEGER,
	@idUser		INTEGER
) AS
	DELETE FROM [userConfiguration].[UserConfiguration] WHERE [IDSystem]=@idSystem AND [IDUser]=@idUser;";

        internal const string DBUpdate_435 = @"ALTER PROCEDURE [userConfiguration].[GetUserConfiguration](
	@idSystem	INTEGER,
	@idUser		INTEGER
) AS
	SELECT [IDSystem], [IDUser], [HeaderExpanded], [SplitterLeft], [SplitterTop], [ZoomValue], [Flipped]
	FROM [userConfiguration].[UserConfiguration] WHERE [IDSystem]=@idSystem AND [IDUser]=@idUser;";

        internal const string DBUpdate_436 = @"ALTER PROCEDURE [userConfiguration].[UpdateUserConfiguration](
	@idSystem					INTEGER,
	@idUser						INTEGER,
	@LockchartHeaderExpanded	BIT,
	@LockchartSplitterLeft		FLOAT,
	@LockchartSplitterTop		FLOAT,
	@LockchartZoomValue			INTEGER,
	@LockchartFlipped			BIT
) AS
	UPDATE [userConfiguration].[UserConfiguration] SET
	[HeaderExpanded]=@LockchartHeaderExpanded,
	[SplitterLeft]=@LockchartSplitterLeft,
	[SplitterTop]=@LockchartSplitterTop,
	[ZoomValue]=@LockchartZoomValue,
	[Flipped]=@LockchartFlipped
	WHERE [IDSystem]=@idSystem AND [IDUser]=@idUser;";

        internal const string DBUpdate_437 = @"DROP PROCEDURE IF EXISTS [userConfiguration].[DeleteUserConfigurationBySystem];";

        internal const string DBUpdate_438 = @"ALTER TABLE [overduePersonsNotifications].[OverduePersonsNotifications] ADD [IDSystem] INTEGER DEFAULT(0) NOT NULL;";

        internal const string DBUpdate_439 = @"DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications];";

        internal const string DBUpdate_440 = @"IF EXISTS (SELECT 1 FROM sys.indexes WHERE name='IX_OverduePersonsNotifications_Main' AND object_id = OBJECT_ID('[overduePersonsNotifications].[OverduePersonsNotifications]'))
    DROP INDEX [IX_OverduePersonsNotifications_Main] ON [overduePersonsNotifications].[OverduePersonsNotifications];";

        internal const string DBUpdate_441 = @"CREATE INDEX [IX_OverduePersonsNotifications_Main] ON [overduePersonsNotifications].[OverduePersonsNotifications]([IDSystem], [PersonType], [IDPerson]);";

        internal const string DBUpdate_442 = @"ALTER PROCEDURE [overduePersonsNotifications].[CreateOverduePersonNotification](
	@id_system							INTEGER,
	@notification_person_type			TINYINT,
	@id_overdue_person_notification		INTEGER,
	@status								TINYINT
) AS
	INSERT INTO [overduePersonsNotifications].[OverduePersonsNotifications]([IDSystem], [PersonType], [IDPerson], [Status])
		VALUES(@id_system, @notification_person_type, @id_overdue_person_notification, @status);";

        internal const string DBUpdate_443 = @"ALTER PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotification](
	@id_system							INTEGER,
	@notification_person_type			TINYINT,
	@id_overdue_person_notification		INTEGER
) AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [IDSystem]=@id_system AND [PersonType]=@notification_person_type AND [IDPerson]=@id_overdue_person_notification;";

        internal const string DBUpdate_444 = @"ALTER PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotifications](
	@id_system					INTEGER,
	@notification_person_type	TINYINT
) AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [IDSystem]=@id_system AND [PersonType]=@notification_person_type;";

        internal const string DBUpdate_445 = @"ALTER PROCEDURE [overduePersonsNotifications].[GetOverduePersonsNotifications](
	@id_system					INTEGER,
	@notification_person_type	TINYINT
) AS
	SELECT [ID], [IDSystem], [IDPerson], [Status] FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [IDSystem]=@id_system AND [PersonType]=@notification_person_type;";

        internal const string DBUpdate_446 = @"ALTER PROCEDURE [overduePersonsNotifications].[SetOverduePersonNotificationsAsSeen](
	@id_system					INTEGER,
	@notification_person_type	TINYINT
) AS
	UPDATE [overduePersonsNotifications].[OverduePersonsNotifications] SET [Status]=1
	WHERE [IDSystem]=@id_system AND [PersonType]=@notification_person_type;";

        internal const string DBUpdate_447 = @"CREATE PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotificationsBySystem](
	@id_system	INTEGER
) AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [IDSystem]=@id_system;";

        internal const string DBUpdate_448 = @"ALTER PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotificationsBySystem](
	@id_system					INTEGER,
	@notification_person_type	TINYINT
) AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [IDSystem]=@id_system AND [PersonType]=@notification_person_type;";

        internal const string DBUpdate_449 = @"DROP PROCEDURE [persons].[GetEmployeesBySystem];";

        internal const string DBUpdate_450 = @"DROP PROCEDURE [persons].[GetVisitorsBySystem];";

        internal const string DBUpdate_451 = @"ALTER TABLE [dbo].[Users] ADD [Password] CHAR(60) DEFAULT('') NOT NULL;";

        internal const string DBUpdate_452 = @"CREATE PROCEDURE [users].[SetPassword](
	@IDSystem	INTEGER,
	@ID			INTEGER,
	@Password	CHAR(60)
) AS
	UPDATE [dbo].[Users] SET [Password]=@Password WHERE [IDSystem]=@IDSystem AND [ID]=@ID;";

        internal const string DBUpdate_453 = @"UPDATE [dbo].[Users] SET [Password]=@pPassword;";

        internal const string DBUpdate_454 = @"CREATE PROCEDURE [users].[GetPassword](
	@IDSystem	INTEGER,
	@ID			INTEGER
) AS
	SELECT [Password] FROM [dbo].[Users] WHERE [IDSystem]=@IDSystem AND [ID]=@ID;";

        internal const string DBUpdate_455 = @"IF EXISTS (SELECT 1 FROM sys.indexes WHERE name='IX_UserConfiguration_Main' AND object_id = OBJECT_ID('[userConfiguration].[UserConfiguration]'))
    DROP INDEX [IX_UserConfiguration_Main] ON [userConfiguration].[UserConfiguration];";

        internal const string DBUpdate_456 = @"CREATE UNIQUE INDEX [IX_UserConfiguration_Main] ON [userConfiguration].[UserConfiguration]([IDSystem], [IDUser]);";

        // Role 3 is UserRole.User.
        internal const string DBUpdate_459 = @"UPDATE [dbo].[Users] SET [Password]=@pPassword WHERE [Role]=3;";

        internal const string DBUpdate_460 = @"ALTER TABLE [configuration].[Configuration] ADD [UseJobListForDynamicKeys] BIT CONSTRAINT [DF_Configuration_UseJobListForDynamicKeys] DEFAULT(0) NOT NULL;";

        internal const string DBUpdate_461 = @"ALTER PROCEDURE [configuration].[UpdateConfiguration](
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
	@USE_JOB_LIST_FOR_DYNAMIC_KEYS		BIT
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
	[UseJobListForDynamicKeys]=@USE_JOB_LIST_FOR_DYNAMIC_KEYS;";

        internal const string DBUpdate_462 = @"ALTER TABLE [jobs].[jobs] ADD [ElementType] INTEGER DEFAULT(0) NOT NULL;";

        internal const string DBUpdate_463 = @"ALTER PROCEDURE [jobs].[CreateJob](
		@IDSystem			INTEGER,
		@IDCylinder			INTEGER,
		@IDElectronicKey	INTEGER,
		@IDMechanicalKey	INTEGER,
		@ElementType		INTEGER,
		@LocalSolution		TINYINT,
		@Type				INTEGER,
		@Status				INTEGER,
		@TaskDetails		VARCHAR(MAX),
		@Timestamp 			DATETIME,
		@CKeyCode1 			CHAR(20),
		@CKeyCode2 			CHAR(20),
		@CKeyCode3 			CHAR(20),
		@CKeyCode4 			CHAR(20),
		@CKeyCode5 			CHAR(20),
		@EKeyCode1 			CHAR(20),
		@EKeyCode2 			CHAR(20),
		@EKeyCode3 			CHAR(20),
		@MechKeyCode1 		CHAR(20),
		@MechKeyCode2 		CHAR(20)
) AS
	INSERT INTO [jobs].[jobs]([IDSystem], [IDCylinder], [IDElectronicKey], [IDMechanicalKey], [ElementType], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2])
		VALUES(@IDSystem, @IDCylinder, @IDElectronicKey, @IDMechanicalKey, @ElementType, @LocalSolution, @Type, @Status, @TaskDetails, @Timestamp, @CKeyCode1, @CKeyCode2, @CKeyCode3, @CKeyCode4, @CKeyCode5, @EKeyCode1, @EKeyCode2, @EKeyCode3, @MechKeyCode1, @MechKeyCode2);";

        internal const string DBUpdate_464 = @"ALTER PROCEDURE [jobs].[GetJobsBySystem](
		@IDSystem		INTEGER,
		@ElementType	INTEGER
) AS
	SELECT [IDSystem], [IDCylinder], [IDElectronicKey], [IDMechanicalKey], [ElementType], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2]
	FROM [jobs].[jobs] WHERE [IDSystem]=@IDSystem AND [ElementType]=@ElementType;";

        internal const string DBUpdate_465 = @"IF EXISTS (SELECT 1 FROM sys.indexes WHERE name='IX_Jobs_Main' AND object_id = OBJECT_ID('[jobs].[jobs]'))
    DROP INDEX [IX_Jobs_Main] ON [jobs].[jobs];";

        internal const string DBUpdate_468 = @"CREATE INDEX [IX_Jobs_Main] ON [jobs].[jobs]([IDSystem], [ElementType], [IDElement]);";

        internal const string DBUpdate_469 = @"ALTER PROCEDURE [jobs].[CreateJob](
		@IDSystem			INTEGER,
		@IDElement			INTEGER,
		@IDMechanicalKey	INTEGER,
		@ElementType		INTEGER,
		@LocalSolution		TINYINT,
		@Type				INTEGER,
		@Status				INTEGER,
		@TaskDetails		VARCHAR(MAX),
		@Timestamp 			DATETIME,
		@CKeyCode1 			CHAR(20),
		@CKeyCode2 			CHAR(20),
		@CKeyCode3 			CHAR(20),
		@CKeyCode4 			CHAR(20),
		@CKeyCode5 			CHAR(20),
		@EKeyCode1 			CHAR(20),
		@EKeyCode2 			CHAR(20),
		@EKeyCode3 			CHAR(20),
		@MechKeyCode1 		CHAR(20),
		@MechKeyCode2 		CHAR(20)
) AS
	INSERT INTO [jobs].[jobs]([IDSystem], [IDElement], [IDMechanicalKey], [ElementType], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2])
		VALUES(@IDSystem, @IDElement, @IDMechanicalKey, @ElementType, @LocalSolution, @Type, @Status, @TaskDetails, @Timestamp, @CKeyCode1, @CKeyCode2, @CKeyCode3, @CKeyCode4, @CKeyCode5, @EKeyCode1, @EKeyCode2, @EKeyCode3, @MechKeyCode1, @MechKeyCode2);";

        internal const string DBUpdate_470 = @"ALTER PROCEDURE [jobs].[GetJobsBySystem](
		@IDSystem		INTEGER,
		@ElementType	INTEGER
) AS
	SELECT [IDSystem], [IDElement], [IDMechanicalKey], [ElementType], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2]
	FROM [jobs].[jobs] WHERE [IDSystem]=@IDSystem AND [ElementType]=@ElementType;";

        internal const string DBUpdate_477 = @"INSERT INTO [handOutTextTemplates].[HandOutTextTemplates]([Name], [Type], [TemplateText])
	VALUES(@name, @templateType, @templateText);";

        internal const string DBUpdate_478 = @"ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [LastDSTUpdate] DATETIME NULL;";

        internal const string DBUpdate_479 = @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey](
		@Idk 				INT,
		@IdkCylinderSystem 	INT,
		@CylinderType 		INT,
		@Marking 			VARCHAR(100),
		@ProjectIdk 		INT,
		@AltMarking 		VARCHAR(100),
		@OutIdk 			INT OUT,
		@LastDSTUpdate 		DATETIME
) AS
BEGIN
	INSERT INTO [electronicKeys].[ElectronicKeys]([Idk], [IdkCylinderSystem], [CylinderType], [Marking], [ProjectIdk], [AltMarking], [LastDSTUpdate])
		VALUES(@Idk, @IdkCylinderSystem, @CylinderType, @Marking, @ProjectIdk, @AltMarking, @LastDSTUpdate);
	SELECT @OutIdk = SCOPE_IDENTITY();
END";
    }
}
