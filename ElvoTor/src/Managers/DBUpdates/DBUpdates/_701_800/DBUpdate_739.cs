/*
 * Swaps in a new body for the RemotePD creation procedure through ALTER, which keeps the
 * procedure's permissions while replacing its definition.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Alters CreateRemotePD as update 707 made it, so that it takes ExternalID as the VarChar(36)
    /// that update 738 makes of the RemotePDs column.
    /// </summary>
    [DBUpdateInformation(739, "Change Stored Procedure [remotePDs].[CreateRemotePD] to handle ExternalID as VarChar")]
    public class DBUpdate_739 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
    @SystemID INT, @DeviceID INT, @IDExternal VARCHAR(36), @Name NVARCHAR(50), @Marking VARCHAR(1),
    @NumberOfMemories TINYINT, @SizeMMLength INT, @SizeMMWidth INT, @MacAddress VARCHAR(17),
    @FirmwareMajorNumber INT, @FirmwareMinorNumber INT, @FirmwareStampNumber INT
AS
    INSERT INTO [remotePDs].[remotePDs]
        ([SystemID], [DeviceID], [IDExternal], [Name], [Marking], [NumberOfMemories], [SizeMMLength], [SizeMMWidth], [MacAddress],
         [FirmwareMajorNumber], [FirmwareMinorNumber], [FirmwareStampNumber])
    VALUES
        (@SystemID, @DeviceID, @IDExternal, @Name, @Marking, @NumberOfMemories, @SizeMMLength, @SizeMMWidth, @MacAddress,
         @FirmwareMajorNumber, @FirmwareMinorNumber, @FirmwareStampNumber)";

        public DBUpdate_739() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
