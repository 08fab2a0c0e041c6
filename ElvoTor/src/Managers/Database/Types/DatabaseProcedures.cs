// SQL scripts run by the DB updates 1051 to 1068, one method a script.
namespace ElvoTor.Managers.Database.Types
{
    public static class DatabaseProcedures
    {
        public static string Get_backwardsStorageUpdateDocument() => @"ALTER PROCEDURE [backwardsStorage].[UpdateDocument](
	@IDSystem INTEGER,
	@LastDocumentType TINYINT,
	@LastDocumentData VARBINARY(MAX)
) AS
	UPDATE [backwardsStorage].[Documents] SET
	[LastDocumentType]=@LastDocumentType,
	[LastData]=@LastDocumentData
	WHERE [IDSystem]=@IDSystem;";

        // Update 1055 reads the cylinder rows this returns; 20 is ColumnsSection.JobCylinderList.
        public static string Get_cylindersGetCylinderList() => @"DELETE FROM [columns].[Columns] WHERE [Collection]=20;
SELECT * FROM [cylinders].[Cylinders];";

        // 18 and 19 are ColumnsSection.OverdueEmployeeList and OverdueVisitorList.
        public static string Get_employeesGetEmployeeCylinderLUAuthorisationList() =>
            "DELETE FROM [columns].[Columns] WHERE [Collection] IN (18, 19);";

        public static string Get_cylindersUpdateCylinder() => @"ALTER PROCEDURE [cylinders].[UpdateCylinder](
	@ID_SISTEMA INT,
	@ID INT,
	@NOMBRE NVARCHAR(50),
	@MARCADO NVARCHAR(25),
	@MARCADO_ALT NVARCHAR(25),
	@SEGUNDO_NOMBRE NVARCHAR(50),
	@ESTADO TINYINT,
	@COLOR NVARCHAR(25),
	@LONGITUD_A NVARCHAR(MAX),
	@LONGITUD_B NVARCHAR(MAX),
	@ID_GRUPOCILINDROS INT,
	@POSICION INT,
	@NOTAS NVARCHAR(MAX),
	@CLIQGRUPOA INT,
	@CLIQGRUPOB INT,
	@CLIQUIDA INT,
	@CLIQUIDB INT,
	@VASIC TINYINT,
	@MODOPROGA TINYINT,
	@MODOPROGB TINYINT,
	@FIRMWARE_VERSIONA_MAJOR INT,
	@FIRMWARE_VERSIONA_MINOR INT,
	@FIRMWARE_VERSIONA_STAMP INT,
	@FIRMWARE_VERSIONB_MAJOR INT,
	@FIRMWARE_VERSIONB_MINOR INT,
	@FIRMWARE_VERSIONB_STAMP INT,
	@JOB_ELEMENT_STATUS TINYINT,
	@ESTADO_CAMBIO_NOTAS NVARCHAR(MAX),
	@LAST_AUDITTRAIL_SAVING DATETIME = NULL,
	@ARTICLE_NUMBER NVARCHAR(50),
	@CYLINDERGROUPSIDWRONG BIT,
	@COPTIONSA VARBINARY(MAX),
	@COPTIONSB VARBINARY(MAX),
	@LISTSIZESA VARBINARY(MAX),
	@LISTSIZESB VARBINARY(MAX)
) AS
	UPDATE [cylinders].[Cylinders] SET
	[Name]=@NOMBRE,
	[Marking]=@MARCADO,
	[AltMarking]=@MARCADO_ALT,
	[SecondName]=@SEGUNDO_NOMBRE,
	[Status]=@ESTADO,
	[Color]=@COLOR,
	[LengthA]=@LONGITUD_A,
	[LengthB]=@LONGITUD_B,
	[IDCylinderGroup]=@ID_GRUPOCILINDROS,
	[Position]=@POSICION,
	[Notes]=@NOTAS,
	[CLIQGroupA]=@CLIQGRUPOA,
	[CLIQGroupB]=@CLIQGRUPOB,
	[CLIQUIDA]=@CLIQUIDA,
	[CLIQUIDB]=@CLIQUIDB,
	[ASICVersion]=@VASIC,
	[ProgrammedModeA]=@MODOPROGA,
	[ProgrammedModeB]=@MODOPROGB,
	[FirmwareVersionAMajor]=@FIRMWARE_VERSIONA_MAJOR,
	[FirmwareVersionAMinor]=@FIRMWARE_VERSIONA_MINOR,
	[FirmwareVersionAStamp]=@FIRMWARE_VERSIONA_STAMP,
	[FirmwareVersionBMajor]=@FIRMWARE_VERSIONB_MAJOR,
	[FirmwareVersionBMinor]=@FIRMWARE_VERSIONB_MINOR,
	[FirmwareVersionBStamp]=@FIRMWARE_VERSIONB_STAMP,
	[JobElementStatus]=@JOB_ELEMENT_STATUS,
	[StatusChangedNotes]=@ESTADO_CAMBIO_NOTAS,
	[LastAuditTrailSavingDateTime]=@LAST_AUDITTRAIL_SAVING,
	[ArticleNumber]=@ARTICLE_NUMBER,
	[GroupSIDWrong]=@CYLINDERGROUPSIDWRONG,
	[COptionsA]=@COPTIONSA,
	[COptionsB]=@COPTIONSB,
	[ListSizesA]=@LISTSIZESA,
	[ListSizesB]=@LISTSIZESB
	WHERE [IDSystem]=@ID_SISTEMA AND [ID]=@ID;";

        public static string Get_userConfigurationCreateUserConfiguration() => @"ALTER PROCEDURE [userConfiguration].[CreateUserConfiguration](
	@idSystem INT,
	@idUser INT,
	@LockchartHeaderExpanded BIT,
	@LockchartSplitterLeft FLOAT,
	@LockchartSplitterTop FLOAT,
	@LockchartZoomValue INT,
	@LockchartFlipped BIT,
	@CKeysLockchartHeaderExpanded BIT,
	@CKeysLockchartSplitterLeft FLOAT,
	@CKeysLockchartSplitterTop FLOAT,
	@CKeysLockchartZoomValue INT,
	@CKeysLockchartFlipped BIT,
	@ListsKeyListShowAll BIT,
	@ListsCylinderListShowAll BIT,
	@ListsLockchartShowAll BIT,
	@ListsLockchartShowOnlyElectronic BIT,
	@ListsPersonListShowAll BIT
) AS
	INSERT INTO [userConfiguration].[UserConfiguration]([IDSystem], [IDUser], [HeaderExpanded], [SplitterLeft], [SplitterTop], [ZoomValue], [Flipped],
		[CKeysLockchartHeaderExpanded], [CKeysLockchartSplitterLeft], [CKeysLockchartSplitterTop], [CKeysLockchartZoomValue], [CKeysLockchartFlipped],
		[KeyListShowAll], [CylinderListShowAll], [LockchartShowAll], [LockchartShowOnlyElectronic], [PersonListShowAll])
	VALUES(@idSystem, @idUser, @LockchartHeaderExpanded, @LockchartSplitterLeft, @LockchartSplitterTop, @LockchartZoomValue, @LockchartFlipped,
		@CKeysLockchartHeaderExpanded, @CKeysLockchartSplitterLeft, @CKeysLockchartSplitterTop, @CKeysLockchartZoomValue, @CKeysLockchartFlipped,
		@ListsKeyListShowAll, @ListsCylinderListShowAll, @ListsLockchartShowAll, @ListsLockchartShowOnlyElectronic, @ListsPersonListShowAll);";

        public static string Get_userConfigurationUpdateUserConfiguration() => @"ALTER PROCEDURE [userConfiguration].[UpdateUserConfiguration](
	@idSystem INT,
	@idUser INT,
	@LockchartHeaderExpanded BIT,
	@LockchartSplitterLeft FLOAT,
	@LockchartSplitterTop FLOAT,
	@LockchartZoomValue INT,
	@LockchartFlipped BIT,
	@CKeysLockchartHeaderExpanded BIT,
	@CKeysLockchartSplitterLeft FLOAT,
	@CKeysLockchartSplitterTop FLOAT,
	@CKeysLockchartZoomValue INT,
	@CKeysLockchartFlipped BIT,
	@ListsKeyListShowAll BIT,
	@ListsCylinderListShowAll BIT,
	@ListsLockchartShowAll BIT,
	@ListsLockchartShowOnlyElectronic BIT,
	@ListsPersonListShowAll BIT
) AS
	UPDATE [userConfiguration].[UserConfiguration] SET
	[HeaderExpanded]=@LockchartHeaderExpanded,
	[SplitterLeft]=@LockchartSplitterLeft,
	[SplitterTop]=@LockchartSplitterTop,
	[ZoomValue]=@LockchartZoomValue,
	[Flipped]=@LockchartFlipped,
	[CKeysLockchartHeaderExpanded]=@CKeysLockchartHeaderExpanded,
	[CKeysLockchartSplitterLeft]=@CKeysLockchartSplitterLeft,
	[CKeysLockchartSplitterTop]=@CKeysLockchartSplitterTop,
	[CKeysLockchartZoomValue]=@CKeysLockchartZoomValue,
	[CKeysLockchartFlipped]=@CKeysLockchartFlipped,
	[KeyListShowAll]=@ListsKeyListShowAll,
	[CylinderListShowAll]=@ListsCylinderListShowAll,
	[LockchartShowAll]=@ListsLockchartShowAll,
	[LockchartShowOnlyElectronic]=@ListsLockchartShowOnlyElectronic,
	[PersonListShowAll]=@ListsPersonListShowAll
	WHERE [IDSystem]=@idSystem AND [IDUser]=@idUser;";

        // Update 1060's description repeats 1059's.
        public static string Get_systemsgetsystemsList() => Get_userConfigurationUpdateUserConfiguration();

        public static string Get_systemsUpdateSystemConfigurationCycles() =>
            "ALTER TABLE [systems].[Systems] ADD [DSTEnabled] BIT NOT NULL DEFAULT ((0));";

        // Updates 1062 and 1064 both carry the description "Alter procedure update system".
        public static string Get_systemsUpdateSystemConfigurationTime() => Get_systemsUpdateSystem();

        public static string Get_systemsCreateSystemConfiguration() => @"ALTER PROCEDURE [systems].[CreateSystem](
	@_system_number NVARCHAR(20),
	@_project NVARCHAR(50),
	@_version BIGINT,
	@_notes NVARCHAR(MAX),
	@_customer_name NVARCHAR(50),
	@_customer_address NVARCHAR(50),
	@_customer_city NVARCHAR(30),
	@_customer_zip_code NVARCHAR(10),
	@_customer_country NVARCHAR(30),
	@_customer_phone NVARCHAR(35),
	@_customer_email NVARCHAR(100),
	@_encryption_mode TINYINT,
	@_type TINYINT,
	@_dst_enabled BIT
) AS
	INSERT INTO [systems].[Systems]([SystemNumber], [Project], [Version], [Notes], [CustomerName], [CustomerAddress], [CustomerCity],
		[CustomerZipCode], [CustomerCountry], [CustomerPhone], [CustomerEmail], [EncryptionMode], [Type], [DSTEnabled])
	VALUES(@_system_number, @_project, @_version, @_notes, @_customer_name, @_customer_address, @_customer_city,
		@_customer_zip_code, @_customer_country, @_customer_phone, @_customer_email, @_encryption_mode, @_type, @_dst_enabled);
	SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];";

        public static string Get_systemsUpdateSystem() => @"ALTER PROCEDURE [systems].[UpdateSystem](
	@_id_system INT,
	@_project NVARCHAR(50),
	@_version BIGINT,
	@_notes NVARCHAR(MAX),
	@_customer_name NVARCHAR(50),
	@_customer_address NVARCHAR(50),
	@_customer_city NVARCHAR(30),
	@_customer_zip_code NVARCHAR(10),
	@_customer_country NVARCHAR(30),
	@_customer_phone NVARCHAR(35),
	@_customer_email NVARCHAR(100),
	@_dst_enabled BIT
) AS
	UPDATE [systems].[Systems] SET
	[Project]=@_project,
	[Version]=@_version,
	[Notes]=@_notes,
	[CustomerName]=@_customer_name,
	[CustomerAddress]=@_customer_address,
	[CustomerCity]=@_customer_city,
	[CustomerZipCode]=@_customer_zip_code,
	[CustomerCountry]=@_customer_country,
	[CustomerPhone]=@_customer_phone,
	[CustomerEmail]=@_customer_email,
	[DSTEnabled]=@_dst_enabled
	WHERE [ID]=@_id_system;";

        public static string Get_configurationCreateConfiguration() => @"ALTER PROCEDURE [configuration].[CreateConfiguration](" + ConfigurationParameters + @"
) AS
	INSERT INTO [configuration].[configuration]([CompanyDataName], [CompanyDataAddress], [CompanyDataZipCode], [CompanyDataCity],
		[CompanyDataProvince], [CompanyDataCountry], [CompanyDataPhone], [CompanyDataEmail], [CompanyDataLogo], [AACode], [TimeFormat],
		[DateFormat], [HandInDefaultDays], [EmployeeValidityDefaultDays], [AllowUserConfigureDST], [NotifyOverdueKeys],
		[NotifyOverdueEmployees], [NotifyOverdueVisitors], [AllowEditingAltMarkings], [ForceToApplyDynamicKeyChangesManually],
		[NotifyBackupReminders], [BackupScheduleData], [LastBackupRemindersGeneratedDateTime], [AutomaticallyDeleteAuditTrails],
		[DaysToResetAuditTrails], [ForceCKeyPinAfterIdle], [ForceCKeyPinIdleTime], [AutomaticallyDeleteLogFiles], [DaysToDeleteLogFiles],
		[CustomLockID], [AutomaticallyDeleteEvents], [DaysToDeleteEvents], [DefaultKeyValidityMode],
		[UseScheduleWhenDefaultKeyValidityAlways], [BackupPath])
	VALUES(@NAME, @ADDRESS, @ZIPCODE, @CITY,
		@PROVINCE, @COUNTRY, @PHONE, @EMAIL, @LOGO, @AA_CODE, @TIME_FORMAT,
		@DATE_FORMAT, @HAND_IN_DEFAULT_DAYS, @EMPLOYEE_VALIDITY_DEFAULT_DAYS, @ALLOW_USER_TO_CONFIGURE_DST, @NOTIFY_OVERDUE_KEYS,
		@NOTIFY_OVERDUE_EMPLOYEES, @NOTIFY_OVERDUE_VISITORS, @ALLOW_EDITING_ALTERNATIVE_MARKINGS, @FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
		@NOTIFY_BACKUP_REMINDERS, @BACKUP_REMINDERS, @LAST_BACKUP_REMINDERS_GENERATED_DATETIME, @AUTOMATICALLY_DELETE_AUDITTRAILS,
		@DAYS_TO_DELETE_AUDITTRAILS, @FORCE_CKEY_PIN_AFTER_IDLE, @IDLE_TIME, @AUTOMATICALLY_DELETE_LOG_FILES, @DAYS_TO_DELETE_LOG_FILES,
		@DB_LICENSE_CUSTOM_LOCKID, @AUTOMATICALLY_DELETE_EVENTS, @DAYS_TO_DELETE_EVENTS, @DEFAULT_KEY_VALIDITY_MODE,
		@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS, @BACKUP_PATH);";

        public static string Get_configurationUpdateConfiguration() => @"ALTER PROCEDURE [configuration].[UpdateConfiguration](" + ConfigurationParameters + @"
) AS
	UPDATE [configuration].[configuration] SET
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
	[ForceToApplyDynamicKeyChangesManually]=@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY,
	[NotifyBackupReminders]=@NOTIFY_BACKUP_REMINDERS,
	[BackupScheduleData]=@BACKUP_REMINDERS,
	[LastBackupRemindersGeneratedDateTime]=@LAST_BACKUP_REMINDERS_GENERATED_DATETIME,
	[AutomaticallyDeleteAuditTrails]=@AUTOMATICALLY_DELETE_AUDITTRAILS,
	[DaysToResetAuditTrails]=@DAYS_TO_DELETE_AUDITTRAILS,
	[ForceCKeyPinAfterIdle]=@FORCE_CKEY_PIN_AFTER_IDLE,
	[ForceCKeyPinIdleTime]=@IDLE_TIME,
	[AutomaticallyDeleteLogFiles]=@AUTOMATICALLY_DELETE_LOG_FILES,
	[DaysToDeleteLogFiles]=@DAYS_TO_DELETE_LOG_FILES,
	[CustomLockID]=@DB_LICENSE_CUSTOM_LOCKID,
	[AutomaticallyDeleteEvents]=@AUTOMATICALLY_DELETE_EVENTS,
	[DaysToDeleteEvents]=@DAYS_TO_DELETE_EVENTS,
	[DefaultKeyValidityMode]=@DEFAULT_KEY_VALIDITY_MODE,
	[UseScheduleWhenDefaultKeyValidityAlways]=@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS,
	[BackupPath]=@BACKUP_PATH;";

        private const string ConfigurationParameters = @"
	@NAME NVARCHAR(50),
	@ADDRESS NVARCHAR(50),
	@ZIPCODE NVARCHAR(10),
	@CITY NVARCHAR(30),
	@PROVINCE NVARCHAR(30),
	@COUNTRY NVARCHAR(30),
	@PHONE NVARCHAR(35),
	@EMAIL NVARCHAR(100),
	@LOGO VARBINARY(MAX),
	@AA_CODE TINYINT,
	@TIME_FORMAT TINYINT,
	@DATE_FORMAT TINYINT,
	@HAND_IN_DEFAULT_DAYS INT,
	@EMPLOYEE_VALIDITY_DEFAULT_DAYS INT,
	@ALLOW_USER_TO_CONFIGURE_DST BIT,
	@NOTIFY_OVERDUE_KEYS BIT,
	@NOTIFY_OVERDUE_EMPLOYEES BIT,
	@NOTIFY_OVERDUE_VISITORS BIT,
	@ALLOW_EDITING_ALTERNATIVE_MARKINGS BIT,
	@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY BIT,
	@NOTIFY_BACKUP_REMINDERS BIT,
	@BACKUP_REMINDERS VARBINARY(MAX),
	@LAST_BACKUP_REMINDERS_GENERATED_DATETIME DATETIME,
	@AUTOMATICALLY_DELETE_AUDITTRAILS BIT,
	@DAYS_TO_DELETE_AUDITTRAILS INT,
	@FORCE_CKEY_PIN_AFTER_IDLE BIT,
	@IDLE_TIME INT,
	@AUTOMATICALLY_DELETE_LOG_FILES BIT,
	@DAYS_TO_DELETE_LOG_FILES INT,
	@DB_LICENSE_CUSTOM_LOCKID VARBINARY(MAX) = NULL,
	@AUTOMATICALLY_DELETE_EVENTS BIT,
	@DAYS_TO_DELETE_EVENTS INT,
	@DEFAULT_KEY_VALIDITY_MODE TINYINT,
	@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS BIT,
	@BACKUP_PATH VARCHAR(255)";

        public static string Get_cKeysUpdateCKey() => @"ALTER PROCEDURE [cKeys].[UpdateCKey](
	@id_system INT,
	@id INT,
	@name NVARCHAR(50),
	@id_user INT,
	@id_hand_out INT,
	@id_hand_in INT,
	@status TINYINT,
	@type TINYINT,
	@notes NVARCHAR(MAX),
	@status_changed_notes NVARCHAR(MAX),
	@programmed_mode TINYINT,
	@group_sid_wrong BIT,
	@total_memory_size INT,
	@upgrade_cylinder_firmwares_mode INT,
	@list_versions_sizes VARBINARY(MAX),
	@cliq_group INT,
	@cliq_uid INT
) AS
	UPDATE [cKeys].[CKeys] SET
	[Name]=@name,
	[IDUser]=@id_user,
	[IDHandOut]=@id_hand_out,
	[IDHandIn]=@id_hand_in,
	[Status]=@status,
	[Type]=@type,
	[Notes]=@notes,
	[StatusChangedNotes]=@status_changed_notes,
	[ProgrammedMode]=@programmed_mode,
	[GroupSIDWrong]=@group_sid_wrong,
	[TotalMemorySize]=@total_memory_size,
	[UpgradeCylinderFirmwaresMode]=@upgrade_cylinder_firmwares_mode,
	[ListSizes]=@list_versions_sizes,
	[CLIQGroup]=@cliq_group,
	[CLIQUID]=@cliq_uid
	WHERE [IDSystem]=@id_system AND [ID]=@id;";
    }
}
