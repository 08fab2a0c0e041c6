namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the cKeys schema and the CKeys table. The C-Key procedures of updates 204 to 254
    /// also name the hand-out, cylinder and credit columns, which the table holds beside the
    /// program's own.
    /// </summary>
    [DBUpdateInformation(144, "Create the schema cKeys and the table CKeys")]
    public class DBUpdate_144 : DBUpdateBase
    {
        public DBUpdate_144()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "cKeys");

            this.CreateTable(connection, "cKeys", "CKeys",
                " IDSystem INT default 0 not null" +
                ",ID INT not null" +
                ",Name NVARCHAR (50) default '' not null" +
                ",Marking NVARCHAR (50) default '' not null" +
                ",IDUser INT default 0 not null" +
                ",Type TINYINT default 0 not null" +
                ",Status TINYINT default 0 not null" +
                ",CLIQGroup INT default 0 not null" +
                ",CLIQUID INT default 0 not null" +
                ",ProgrammedMode TINYINT default 0 not null" +
                ",Notes NVARCHAR (MAX) null" +
                ",GroupSIDWrong BIT default 0 not null" +
                ",ListSizes VARBINARY (MAX) null" +
                ",ASICVersion TINYINT default 0 not null" +
                ",FirmwareVersionMajor INT default 0 not null" +
                ",FirmwareVersionMinor INT default 0 not null" +
                ",FirmwareVersionStamp INT default 0 not null" +
                ",IDSystems NVARCHAR (50) null" +
                ",IDCyls NVARCHAR (50) null" +
                ",IDHandOuts NVARCHAR (50) null" +
                ",IDHandIns NVARCHAR (50) null" +
                ",IDHandInUSB INT null" +
                ",NumberOfCylinders INT null" +
                ",TypeOfCylinders INT null" +
                ",SoftwareCylinders BIT null" +
                ",SoftwareCylindersLeft BIT null" +
                ",SoftwareCylindersRight BIT null" +
                ",Digipad BIT null" +
                ",BaseValue INT null" +
                ",DateTimeCreated DATETIMEOFFSET null" +
                ",DateTimeCreatedTimeZoneOffset INT null" +
                ",DateTimeBlocked DATETIMEOFFSET null" +
                ",DateTimeLastCredit DATETIMEOFFSET null" +
                ",DateTimeUnblocked DATETIMEOFFSET null" +
                ",DateTimeEveningSet DATETIMEOFFSET null");

            connection.CreateQuery("ALTER TABLE [cKeys].[CKeys] ADD CONSTRAINT [PK_CKeys] PRIMARY KEY ([IDSystem], [ID])").Execute();
        }
    }
}
