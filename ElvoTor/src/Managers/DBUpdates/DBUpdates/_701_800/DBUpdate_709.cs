/*
 * Creates [remotePDs].[UpdateRemotePD], which rewrites every data column of one remote PD row.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(709, "Create Stored Procedure [remotePDs].[UpdateRemotePD]")]
    public class DBUpdate_709 : DBUpdateBase
    {
        public DBUpdate_709()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The row must match both @ID and @SystemID, so an ID that belongs to another system
            // changes nothing, and this procedure cannot move a PD to a different system. SystemID
            // is used only for matching and is never set. Each other parameter overwrites its
            // column, so passing NULL for IDExternal, Name or a firmware number clears the stored
            // value.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [remotePDs].[UpdateRemotePD]" +
                "(@ID INT, @SystemID INT, @DeviceID INT," +
                " @IDExternal INT, @Name NVARCHAR(50), @Marking VARCHAR(1), " +
                " @NumberOfMemories TINYINT, @SizeMMLength INT, @SizeMMWidth INT, @MacAddress VARCHAR(17)," +
                " @FirmwareMajorNumber INT, @FirmwareMinorNumber INT, @FirmwareStampNumber INT) AS" +
                " UPDATE" +
                " [remotePDs].[remotePDs]" +
                " SET" +
                " [DeviceID] = @DeviceID," +
                " [IDExternal] = @IDExternal," +
                " [Name] = @Name," +
                " [Marking] = @Marking," +
                " [NumberOfMemories] = @NumberOfMemories," +
                " [SizeMMLength] = @SizeMMLength," +
                " [SizeMMWidth] = @SizeMMWidth," +
                " [MacAddress] = @MacAddress," +
                " [FirmwareMajorNumber] = @FirmwareMajorNumber," +
                " [FirmwareMinorNumber] = @FirmwareMinorNumber," +
                " [FirmwareStampNumber] = @FirmwareStampNumber" +
                " WHERE [ID] = @ID AND [SystemID] = @SystemID").Execute();
        }
    }
}
