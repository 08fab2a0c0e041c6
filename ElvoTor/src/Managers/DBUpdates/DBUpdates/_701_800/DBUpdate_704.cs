/*
 * Creates the [remotePDs].[remotePDs] table, which holds one row per remote PD and links each row
 * to [systems].[systems] by SystemID. The remotePDs schema, created by update 706, must exist when
 * this runs.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(704, "Create RemotePDs Table")]
    public class DBUpdate_704 : DBUpdateBase
    {
        public DBUpdate_704()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ID is an identity starting at 1 that callers never supply, while IDExternal and
            // DeviceID carry the device's own number. ON DELETE CASCADE removes a system's remote
            // PDs together with the system, and the final CHECK CONSTRAINT leaves the foreign key
            // enabled.
            var numberOfRowsAffected = connection.CreateQuery("CREATE TABLE [remotePDs].[remotePDs](" +
                "[ID] [int] NOT NULL IDENTITY (1, 1)," +
                "[SystemID] [int] NOT NULL," +
                "[DeviceID] [int] NOT NULL," +
                "[IDExternal] [int] NULL," +
                "[Name] [nvarchar](50) NULL," +
                "[Marking] [varchar](1) NULL," +
                "[NumberOfMemories] [tinyint] NOT NULL," +
                "[SizeMMLength] [int] NULL," +
                "[SizeMMWidth] [int] NULL," +

                "[MacAddress] [varchar](17) NULL," +
                "[FirmwareMajorNumber] [int] NULL," +
                "[FirmwareMinorNumber] [int] NULL," +
                "[FirmwareStampNumber] [int] NULL," +
                "CONSTRAINT [remotePDs_PK] PRIMARY KEY CLUSTERED" +
                "([ID] ASC)) " +

                "ALTER TABLE [remotePDs].[remotePDs]  WITH CHECK ADD  CONSTRAINT" +
                " [FK_remotePDs_Systems] FOREIGN KEY([SystemID])" +
                "REFERENCES[systems].[systems] ([ID])" +
                "ON DELETE CASCADE" +

                " ALTER TABLE [remotePDs].[remotePDs] CHECK CONSTRAINT [FK_remotePDs_Systems]").Execute();
        }
    }
}
