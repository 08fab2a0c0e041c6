/*
 * Redefines the stored procedure [remotePDs].[CreateRemotePD] so that it takes thirteen
 * parameters, among them firmware major, minor and stamp and a version, and inserts them as one
 * new row of [remotePDs].[RemotePDsTable]. Execute runs the ALTER text on every call, so the
 * procedure has to exist already.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1151, "Change Stored Procedure [remotePDs].[CreateRemotePD] to support V2 Wall PDs")]
    public class DBUpdate_1151 : DBUpdateBase
    {
        /// <summary>
        /// Parameters map by position onto the column list. A new column has to go into the
        /// signature, the column list and the VALUES list at the same place.
        /// </summary>
        private const string SP_CreateRemotePD = @"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
    @idSystem INT, @id INT, @idExternal VARCHAR(36), @name NVARCHAR(50), @marking NVARCHAR(25), @type TINYINT,
    @cliqGroup INT, @cliqUid INT, @macAddress NVARCHAR(17),
    @firmwareVersionMajor INT, @firmwareVersionMinor INT, @firmwareVersionStamp INT, @version INT
AS
    INSERT INTO [remotePDs].[RemotePDsTable]
        ([IDSystem], [ID], [IDExternal], [Name], [Marking], [Type], [CLIQGroup], [CLIQUID], [MACAddress],
         [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp], [Version])
    VALUES
        (@idSystem, @id, @idExternal, @name, @marking, @type, @cliqGroup, @cliqUid, @macAddress,
         @firmwareVersionMajor, @firmwareVersionMinor, @firmwareVersionStamp, @version);";

        public DBUpdate_1151()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery(SP_CreateRemotePD).Execute();
        }

    }
}
