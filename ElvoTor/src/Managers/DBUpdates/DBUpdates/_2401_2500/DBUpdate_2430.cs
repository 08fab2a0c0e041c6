namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Gives the procedures that the controllers and remote PDs transceivers call, over
    /// [dbo].[Controllers] and [remotePDs].[RemotePDsTable] after step 2414, the parameters they pass
    /// and the columns they read: the [controllers] procedures of updates 2004-2007 (altered by 2028
    /// and 2029) and [remotePDs].[CreateRemotePD] and [UpdateRemotePD] (707, 709, 742, 2034, 2044).
    /// A controller is stored, updated and read under the ID its caller gives, in its own column beside
    /// the table's identity, so that each system can have its controller 1; the controllers stored
    /// before keep the ID they were read under.
    /// </summary>
    [DBUpdateInformation(2430, "Change the controller and remote PD stored procedures to the parameters and columns of the program")]
    public class DBUpdate_2430 : DBUpdateBase
    {
        private const string ALT_CONTROLLERS = @"ALTER TABLE [dbo].[Controllers] ADD [IDController] INT NOT NULL DEFAULT (0)";

        private const string SET_CONTROLLER_IDS = @"UPDATE [dbo].[Controllers] SET [IDController] = [Id]";

        private const string SP_GET_CONTROLLERS_BY_SYSTEM = @"ALTER PROCEDURE [controllers].[GetControllersBySystem]
    @IDSystem INT
AS
    SELECT [SystemId] AS [IDSystem], [IDController] AS [ID], [Name], [Marking], [IPAddress], [Port], [LastHeartbeat], [UseCustomIP], [ServerGenericCertificateThumbprint],
        [ServerCertificateThumbprint], [LastControllerCheck], [CertificateCA], [ServerCertificateExpirationDate]
    FROM [dbo].[Controllers] WHERE [SystemId] = @IDSystem ORDER BY [Id];";

        private const string SP_CREATE_CONTROLLER = @"ALTER PROCEDURE [controllers].[CreateController]
    @IDSystem INT, @IDController INT, @Name NVARCHAR(50), @Marking NVARCHAR(50), @IPAddress NVARCHAR(30), @Port NVARCHAR(10), @LastHeartbeat DATETIME, @UseCustomIP BIT,
    @ServerCertificateThumbprint NVARCHAR(128), @ServerGenericCertificateThumbprint NVARCHAR(128), @LastControllerCheck DATETIME, @CertificateCA VARBINARY(MAX), @ServerCertificateExpirationDate DATETIME
AS
    INSERT INTO [dbo].[Controllers] ([SystemId], [IDController], [Name], [Marking], [IPAddress], [Port], [LastHeartbeat], [UseCustomIP], [ServerCertificateThumbprint], [ServerGenericCertificateThumbprint],
        [LastControllerCheck], [CertificateCA], [ServerCertificateExpirationDate])
    VALUES (@IDSystem, @IDController, @Name, @Marking, @IPAddress, @Port, @LastHeartbeat, @UseCustomIP, @ServerCertificateThumbprint, @ServerGenericCertificateThumbprint,
        @LastControllerCheck, @CertificateCA, @ServerCertificateExpirationDate);";

        private const string SP_UPDATE_CONTROLLER = @"ALTER PROCEDURE [controllers].[UpdateController]
    @IDSystem INT, @IDController INT, @Name NVARCHAR(50), @Marking NVARCHAR(50), @IPAddress NVARCHAR(30), @Port NVARCHAR(10), @LastHeartbeat DATETIME, @UseCustomIP BIT,
    @ServerCertificateThumbprint NVARCHAR(128), @ServerGenericCertificateThumbprint NVARCHAR(128), @LastControllerCheck DATETIME, @CertificateCA VARBINARY(MAX), @ServerCertificateExpirationDate DATETIME
AS
    UPDATE [dbo].[Controllers] SET [Name] = @Name, [Marking] = @Marking, [IPAddress] = @IPAddress, [Port] = @Port, [LastHeartbeat] = @LastHeartbeat, [UseCustomIP] = @UseCustomIP,
        [ServerCertificateThumbprint] = @ServerCertificateThumbprint, [ServerGenericCertificateThumbprint] = @ServerGenericCertificateThumbprint,
        [LastControllerCheck] = @LastControllerCheck, [CertificateCA] = @CertificateCA, [ServerCertificateExpirationDate] = @ServerCertificateExpirationDate
    WHERE [SystemId] = @IDSystem AND [IDController] = @IDController;";

        private const string SP_DELETE_CONTROLLERS_BY_SYSTEM = @"ALTER PROCEDURE [controllers].[DeleteControllersBySystem]
    @IDSystem INT
AS
    DELETE FROM [dbo].[Controllers] WHERE [SystemId] = @IDSystem;";

        private const string SP_GET_REMOTE_PDS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_RemotePDs_BySystem]
    @idSystem INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress], [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp],
        [Hostname], [LastHeartbeat], [Status], [Version], [WallPDCertificate], [WallPDCertificatePrivate], [WallPDCertificateExpirationDate], [UseStaticIP], [IPAddress], [SubnetMask], [Gateway], [DNS]
    FROM [remotePDs].[RemotePDsTable] WHERE [IDSystem] = @idSystem ORDER BY [ID];";

        private const string SP_CREATE_REMOTE_PD = @"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT, @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @hostname NVARCHAR(63), @lastHeartbeat DATETIME, @status TINYINT, @version INT,
    @wallPDCertificate VARBINARY(MAX), @wallPDCertificatePrivate VARBINARY(MAX), @wallPDCertificateExpirationDate DATETIME, @useStaticIP BIT, @ipAddress NVARCHAR(32),
    @subnetMask NVARCHAR(32), @gateway NVARCHAR(32), @dns NVARCHAR(32)
AS
    INSERT INTO [remotePDs].[RemotePDsTable] ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress], [FirmwareVersionMajor], [FirmwareVersionMinor],
        [FirmwareVersionStamp], [Hostname], [LastHeartbeat], [Status], [Version], [WallPDCertificate], [WallPDCertificatePrivate], [WallPDCertificateExpirationDate],
        [UseStaticIP], [IPAddress], [SubnetMask], [Gateway], [DNS])
    VALUES (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress, @firmwareVersionMajor, @firmwareVersionMinor,
        @firmwareVersionStamp, @hostname, @lastHeartbeat, @status, @version, @wallPDCertificate, @wallPDCertificatePrivate, @wallPDCertificateExpirationDate,
        @useStaticIP, @ipAddress, @subnetMask, @gateway, @dns);";

        private const string SP_UPDATE_REMOTE_PD = @"ALTER PROCEDURE [remotePDs].[UpdateRemotePD]
    @idSystem INT, @id INT, @name NVARCHAR(50), @marking NVARCHAR(25), @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @hostname NVARCHAR(63), @lastHeartbeat DATETIME, @status TINYINT,
    @wallPDCertificate VARBINARY(MAX), @wallPDCertificatePrivate VARBINARY(MAX), @wallPDCertificateExpirationDate DATETIME, @useStaticIP BIT, @ipAddress NVARCHAR(32),
    @subnetMask NVARCHAR(32), @gateway NVARCHAR(32), @dns NVARCHAR(32)
AS
    UPDATE [remotePDs].[RemotePDsTable] SET [Name] = @name, [Marking] = @marking, [CLIQGroup] = @cliqGroup, [CLIQUID] = @cliqUid, [MACAddress] = @macAddress,
        [FirmwareVersionMajor] = @firmwareVersionMajor, [FirmwareVersionMinor] = @firmwareVersionMinor, [FirmwareVersionStamp] = @firmwareVersionStamp,
        [Hostname] = @hostname, [LastHeartbeat] = @lastHeartbeat, [Status] = @status, [WallPDCertificate] = @wallPDCertificate,
        [WallPDCertificatePrivate] = @wallPDCertificatePrivate, [WallPDCertificateExpirationDate] = @wallPDCertificateExpirationDate, [UseStaticIP] = @useStaticIP,
        [IPAddress] = @ipAddress, [SubnetMask] = @subnetMask, [Gateway] = @gateway, [DNS] = @dns
    WHERE [IDSystem] = @idSystem AND [ID] = @id;";

        public DBUpdate_2430()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(ALT_CONTROLLERS).Execute();
            connection.CreateQuery(SET_CONTROLLER_IDS).Execute();
            connection.CreateQuery(SP_GET_CONTROLLERS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_CONTROLLER).Execute();
            connection.CreateQuery(SP_UPDATE_CONTROLLER).Execute();
            connection.CreateQuery(SP_DELETE_CONTROLLERS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_GET_REMOTE_PDS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_REMOTE_PD).Execute();
            connection.CreateQuery(SP_UPDATE_REMOTE_PD).Execute();
        }
    }
}
