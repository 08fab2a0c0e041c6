namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that the cylinder firmware upgrade session, session item and encrypted
    /// firmware transceivers call (update 1026 made Create_EncryptedFirmware), over the tables after
    /// step 2414.
    /// </summary>
    [DBUpdateInformation(2442, "Create the cylinder firmware upgrade session and encrypted firmware stored procedures of the program")]
    public class DBUpdate_2442 : DBUpdateBase
    {
        private const string SP_GET_SESSION_BY_ID = @"CREATE PROCEDURE [dbo].[Get_CylinderFirmwareUpgradeSession_ByID]
    @IDSystem INT, @ID INT
AS
    SELECT [IDSystem], [ID], [IDCKey], [SessionDateTime] FROM [dbo].[cylinderFirmwareUpgradeSessions] WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

        private const string SP_GET_SESSIONS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_CylinderFirmwareUpgradeSessions_BySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [IDCKey], [SessionDateTime] FROM [dbo].[cylinderFirmwareUpgradeSessions] WHERE [IDSystem] = @IDSystem ORDER BY [ID];";

        private const string SP_CREATE_SESSION = @"CREATE PROCEDURE [dbo].[Create_CylinderFirmwareUpgradeSession]
    @IDSystem INT, @ID INT, @IDCKey INT, @SessionDateTime DATETIME
AS
    INSERT INTO [dbo].[cylinderFirmwareUpgradeSessions] ([ID], [IDSystem], [UpgradeType], [CreatedBy], [IDCKey], [SessionDateTime], [StartTime])
    VALUES (@ID, @IDSystem, 0, '', @IDCKey, @SessionDateTime, @SessionDateTime);";

        private const string SP_GET_ITEMS_BY_SESSION = @"CREATE PROCEDURE [dbo].[Get_CylinderFirmwareUpgradeSessionItems_BySession]
    @id_system INT, @id_session INT
AS
    SELECT [CylinderIDSystem] AS [IDSystem], [ID], [IDSession], [CylinderCID] AS [IDCylinder], [Command], [CommandResult], [ActiveFirmware], [FirmwareVersionMajor],
        [FirmwareVersionMinor], [FirmwareVersionStamp], [Side]
    FROM [dbo].[cylinderFirmwareUpgradeSessionItems] WHERE [CylinderIDSystem] = @id_system AND [IDSession] = @id_session ORDER BY [ID];";

        private const string SP_CREATE_ITEM = @"CREATE PROCEDURE [dbo].[Create_CylinderFirmwareUpgradeSessionItem]
    @id_system INT, @id_session INT, @id_cylinder INT, @command TINYINT, @command_result TINYINT, @active_firmware TINYINT,
    @firmware_major INT, @firmware_minor INT, @firmware_stamp INT, @side TINYINT
AS
    SET NOCOUNT ON;
    INSERT INTO [dbo].[cylinderFirmwareUpgradeSessionItems] ([CylinderIDSystem], [IDSession], [CylinderCID], [Command], [CommandResult], [ActiveFirmware], [FirmwareVersionMajor], [FirmwareVersionMinor],
        [FirmwareVersionStamp], [Side], [StartTime])
    VALUES (@id_system, @id_session, @id_cylinder, @command, @command_result, @active_firmware, @firmware_major, @firmware_minor, @firmware_stamp, @side, GETDATE());
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];";

        private const string SP_DELETE_ITEMS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_CylinderFirmwareUpgradeSessionItems_BySystem]
    @id_system INT
AS
    DELETE FROM [dbo].[cylinderFirmwareUpgradeSessionItems] WHERE [CylinderIDSystem] = @id_system;";

        private const string SP_GET_ENCRYPTED_FIRMWARES_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_EncryptedFirmwares_BySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [Type], [VersionMajor], [VersionMinor], [VersionStamp], [Firmware] FROM [encryptedFirmwares].[EncryptedFirmwares] WHERE [IDSystem] = @IDSystem ORDER BY [Type];";

        private const string SP_UPDATE_ENCRYPTED_FIRMWARE = @"CREATE PROCEDURE [dbo].[Update_EncryptedFirmware]
    @IDSystem INT, @Type TINYINT, @VersionMajor INT, @VersionMinor INT, @VersionStamp INT, @Firmware VARBINARY(MAX)
AS
    UPDATE [encryptedFirmwares].[EncryptedFirmwares] SET [VersionMajor] = @VersionMajor, [VersionMinor] = @VersionMinor, [VersionStamp] = @VersionStamp, [Firmware] = @Firmware
    WHERE [IDSystem] = @IDSystem AND [Type] = @Type;";

        private const string SP_DELETE_ENCRYPTED_FIRMWARES_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_EncryptedFirmwares_BySystem]
    @IDSystem INT
AS
    DELETE FROM [encryptedFirmwares].[EncryptedFirmwares] WHERE [IDSystem] = @IDSystem;";

        public DBUpdate_2442()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_SESSION_BY_ID).Execute();
            connection.CreateQuery(SP_GET_SESSIONS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_SESSION).Execute();
            connection.CreateQuery(SP_GET_ITEMS_BY_SESSION).Execute();
            connection.CreateQuery(SP_CREATE_ITEM).Execute();
            connection.CreateQuery(SP_DELETE_ITEMS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_GET_ENCRYPTED_FIRMWARES_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_UPDATE_ENCRYPTED_FIRMWARE).Execute();
            connection.CreateQuery(SP_DELETE_ENCRYPTED_FIRMWARES_BY_SYSTEM).Execute();
        }
    }
}
