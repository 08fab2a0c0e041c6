namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the schema cylinderFirmwareUpgradeSessionItems with the item procedure that step 1031
    /// changes, and the encrypted firmware procedure that step 1052 and the transceiver call.
    /// </summary>
    [DBUpdateInformation(1026, "Create the stored procedures CreateCylinderFirmwareUpgradeSessionItem and Create_EncryptedFirmware")]
    public class DBUpdate_1026 : DBUpdateBase
    {
        private const string SP_CREATE_SESSION_ITEM = @"CREATE PROCEDURE [cylinderFirmwareUpgradeSessionItems].[CreateCylinderFirmwareUpgradeSessionItem] (@ID INT OUT, @CylinderIDSystem INT, @CylinderCID INT, @IDSession INT, @LockingData VARBINARY(MAX), @StartTime DATETIME, @FinishTime DATETIME, @Success BIT) AS
BEGIN
    INSERT INTO [dbo].[cylinderFirmwareUpgradeSessionItems] ([CylinderIDSystem], [CylinderCID], [IDSession], [LockingData], [StartTime], [FinishTime], [Success])
    VALUES (@CylinderIDSystem, @CylinderCID, @IDSession, @LockingData, @StartTime, @FinishTime, @Success);
    SET @ID = SCOPE_IDENTITY();
END";

        private const string SP_CREATE_ENCRYPTED_FIRMWARE = @"CREATE PROCEDURE [dbo].[Create_EncryptedFirmware] @IDSystem INT, @Type TINYINT, @VersionMajor INT, @VersionMinor INT, @VersionStamp INT, @Firmware VARBINARY(MAX) AS
    INSERT INTO [encryptedFirmwares].[EncryptedFirmwares] ([IDSystem], [Type], [VersionMajor], [VersionMinor], [VersionStamp], [Firmware])
    VALUES (@IDSystem, @Type, @VersionMajor, @VersionMinor, @VersionStamp, @Firmware);";

        public DBUpdate_1026()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "cylinderFirmwareUpgradeSessionItems");
            connection.CreateQuery(SP_CREATE_SESSION_ITEM).Execute();
            connection.CreateQuery(SP_CREATE_ENCRYPTED_FIRMWARE).Execute();
        }
    }
}
