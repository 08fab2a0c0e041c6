/*
 * Creates [remotePDs].[CreateRemotePD], which inserts one remote PD row from its twelve
 * parameters. It returns no identity value, unlike the create procedures of updates 712, 716 and
 * 720.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(707, "Create Stored Procedure [remotePDs].[CreateRemotePD]")]
    public class DBUpdate_707 : DBUpdateBase
    {
        public DBUpdate_707()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Update 714 binds parameters with these same twelve names, so renaming one here
            // breaks that call. @SystemID must name an existing system because of the foreign key
            // from update 704, and @DeviceID and @NumberOfMemories must not be NULL.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [remotePDs].[CreateRemotePD]" +
                "(@SystemID INT, @DeviceID INT," +
                " @IDExternal INT, @Name NVARCHAR(50), @Marking VARCHAR(1), " +
                " @NumberOfMemories TINYINT, @SizeMMLength INT, @SizeMMWidth INT, @MacAddress VARCHAR(17)," +
                " @FirmwareMajorNumber INT, @FirmwareMinorNumber INT, @FirmwareStampNumber INT) AS" +
                " INSERT INTO" +
                " [remotePDs].[remotePDs]" +
                " ([SystemID], [DeviceID], [IDExternal], [Name], [Marking], [NumberOfMemories], [SizeMMLength], [SizeMMWidth], [MacAddress]," +
                " [FirmwareMajorNumber], [FirmwareMinorNumber], [FirmwareStampNumber])" +
                "   VALUES" +
                "   (@SystemID, @DeviceID, @IDExternal, @Name, @Marking, @NumberOfMemories, @SizeMMLength, @SizeMMWidth, @MacAddress," +
                " @FirmwareMajorNumber, @FirmwareMinorNumber, @FirmwareStampNumber)").Execute();
        }
    }
}
