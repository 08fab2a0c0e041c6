namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the firmware upgrade session item table that step 1030 changes, and the encrypted
    /// firmware table in the schema of step 1002, which step 1052 fills.
    /// </summary>
    [DBUpdateInformation(1022, "Create the tables cylinderFirmwareUpgradeSessionItems and EncryptedFirmwares")]
    public class DBUpdate_1022 : DBUpdateBase
    {
        private const string TABLE_SESSION_ITEMS = @"CREATE TABLE [dbo].[cylinderFirmwareUpgradeSessionItems] ([ID] INT IDENTITY(1,1) NOT NULL, [CylinderIDSystem] INT NOT NULL, [CylinderCID] INT NOT NULL, [IDSession] INT NOT NULL, [LockingData] VARBINARY(MAX) NULL, [StartTime] DATETIME NULL, [FinishTime] DATETIME NULL, [Success] BIT NOT NULL DEFAULT (0), CONSTRAINT [PK_cylinderFirmwareUpgradeSessionItems] PRIMARY KEY ([ID]))";

        private const string TABLE_ENCRYPTED_FIRMWARES = @"CREATE TABLE [encryptedFirmwares].[EncryptedFirmwares] ([IDSystem] INT NOT NULL, [Type] TINYINT NOT NULL, [VersionMajor] INT NOT NULL, [VersionMinor] INT NOT NULL, [VersionStamp] INT NOT NULL, [Firmware] VARBINARY(MAX) NULL, CONSTRAINT [PK_EncryptedFirmwares] PRIMARY KEY ([IDSystem], [Type]))";

        public DBUpdate_1022()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(TABLE_SESSION_ITEMS).Execute();
            connection.CreateQuery(TABLE_ENCRYPTED_FIRMWARES).Execute();
        }
    }
}
