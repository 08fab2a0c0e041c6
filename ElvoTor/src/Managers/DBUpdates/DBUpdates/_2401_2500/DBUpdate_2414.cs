namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds to the tables that earlier steps made the columns that the job, controller, remote PD and
    /// cylinder firmware upgrade session procedures write and read, and makes the remote PD subnet
    /// mask text as the program passes it.
    /// </summary>
    [DBUpdateInformation(2414, "Add the columns of the program to the jobs, controllers, remote PD and firmware upgrade session tables")]
    public class DBUpdate_2414 : DBUpdateBase
    {
        private const string ALT_JOBS = @"ALTER TABLE [jobs].[jobs] ADD [ID] INT NOT NULL DEFAULT (0), [IDCKey] INT NOT NULL DEFAULT (0), [Reason] TINYINT NOT NULL DEFAULT (0), [CreationDateTime] DATETIME NULL, [ExtraData] VARBINARY(MAX) NULL, [JobKey] VARBINARY(MAX) NULL, [LinkedJobs] NVARCHAR(MAX) NULL";

        private const string ALT_CONTROLLERS = @"ALTER TABLE [dbo].[Controllers] ADD [ServerCertificateThumbprint] NVARCHAR(128) NULL, [ServerGenericCertificateThumbprint] NVARCHAR(128) NULL, [LastControllerCheck] DATETIME NULL, [CertificateCA] VARBINARY(MAX) NULL, [ServerCertificateExpirationDate] DATETIME NULL";

        private const string ALT_REMOTE_PDS = @"ALTER TABLE [remotePDs].[RemotePDsTable] ADD [WallPDCertificate] VARBINARY(MAX) NULL, [WallPDCertificatePrivate] VARBINARY(MAX) NULL";

        private const string ALT_REMOTE_PDS_SUBNET_MASK = @"ALTER TABLE [remotePDs].[RemotePDsTable] ALTER COLUMN [SubnetMask] NVARCHAR(32) NULL";

        private const string ALT_SESSIONS = @"ALTER TABLE [dbo].[cylinderFirmwareUpgradeSessions] ADD [IDCKey] INT NOT NULL DEFAULT (0), [SessionDateTime] DATETIME NULL";

        private const string ALT_SESSION_ITEMS = @"ALTER TABLE [dbo].[cylinderFirmwareUpgradeSessionItems] ADD [Command] TINYINT NOT NULL DEFAULT (0), [CommandResult] TINYINT NOT NULL DEFAULT (0), [ActiveFirmware] TINYINT NOT NULL DEFAULT (0), [FirmwareVersionMajor] INT NOT NULL DEFAULT (0), [FirmwareVersionMinor] INT NOT NULL DEFAULT (0), [FirmwareVersionStamp] INT NOT NULL DEFAULT (0)";

        public DBUpdate_2414()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(ALT_JOBS).Execute();
            connection.CreateQuery(ALT_CONTROLLERS).Execute();
            connection.CreateQuery(ALT_REMOTE_PDS).Execute();
            connection.CreateQuery(ALT_REMOTE_PDS_SUBNET_MASK).Execute();
            connection.CreateQuery(ALT_SESSIONS).Execute();
            connection.CreateQuery(ALT_SESSION_ITEMS).Execute();
        }
    }
}
