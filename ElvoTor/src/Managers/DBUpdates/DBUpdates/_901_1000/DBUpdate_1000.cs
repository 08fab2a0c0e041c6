using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._901_1000
{
    /// <summary>
    /// Creates the cylinder firmware upgrade session table that updates 1012 to 1016 index and read,
    /// as update 1011 of another version makes it, with its foreign keys on the keys of the program's
    /// persons (system and ID) and systems (ID). A session is keyed on its system and its ID, which are
    /// counted per system, and needs no person, as the program creates it.
    /// </summary>
    [DBUpdateInformation(1000, "Create Table CylinderFirmwareUpgradeSessions")]
    public class DBUpdate_1000 : DBUpdateBase
    {
        public DBUpdate_1000()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string SQL = "CREATE TABLE [dbo].[cylinderFirmwareUpgradeSessions] (ID INT NOT NULL, IDSystem INT NOT NULL, UpgradeType TINYINT NOT NULL, IDPerson INT NULL, " +
            "StartTime DATETIME, FinishTime DATETIME, CreatedBy VARCHAR(128) NOT NULL, Comment VARCHAR (256), CONSTRAINT [PK_cylinderFirmwareUpgradeSessions] PRIMARY KEY CLUSTERED ([IDSystem] ASC, [ID] ASC) WITH " +
            "(STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY], " +
            "CONSTRAINT [CH_cylinderFirmwareUpgradeSessions_UpgradeType] CHECK ([UpgradeType]=(0) OR [UpgradeType]=(1) OR [UpgradeType]=(2) OR [UpgradeType]=(3) OR [UpgradeType]=(4) OR [UpgradeType]=(5) OR [UpgradeType]=(6) OR [UpgradeType]=(7)), " +
            "CONSTRAINT [FK_cylinderFirmwareUpgradeSessions_persons] FOREIGN KEY ([IDSystem], [IDPerson]) REFERENCES [dbo].[Persons] ([IDSystem], [ID]) ON UPDATE NO ACTION ON DELETE NO ACTION, " +
            "CONSTRAINT [FK_cylinderFirmwareUpgradeSessions_systems] FOREIGN KEY ([IDSystem]) REFERENCES [systems].[Systems] ([ID]) ON UPDATE NO ACTION ON DELETE NO ACTION" +
            ") ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

            connection.CreateQuery(SQL).Execute();
        }
    }
}
