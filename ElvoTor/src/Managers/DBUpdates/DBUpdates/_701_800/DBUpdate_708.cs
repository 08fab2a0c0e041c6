/*
 * Creates [remotePDs].[GetRemotePDsBySystem], which lists the remote PDs of one system in
 * ascending ID order.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(708, "Create Stored Procedure [remotePDs].[[GetRemotePDsBySystem]]")]
    public class DBUpdate_708 : DBUpdateBase
    {
        public DBUpdate_708()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // SystemID is left out of the result columns because the caller already passes it as
            // @SystemID. A system with no remote PDs yields an empty result, not an error.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [remotePDs].[GetRemotePDsBySystem]" +
                "(@SystemID INT)" +
                "AS" +
                " SELECT " +
                "[ID], [DeviceID], [IDExternal], [Name], [Marking], [NumberOfMemories], [SizeMMLength], [SizeMMWidth], [MacAddress]," +
                " [FirmwareMajorNumber], [FirmwareMinorNumber], [FirmwareStampNumber]" +
                " FROM [remotePDs].[remotePDs]" +
                " WHERE [SystemID] = @SystemID " +
                " ORDER BY [ID] ASC").Execute();
        }
    }
}
