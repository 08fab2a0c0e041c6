/*
 * Creates the cylinderFirmwareUpgradeSessions table as update 1011 by sending one CREATE TABLE
 * statement through the connection passed to Execute. The table keys on ID with a clustered
 * primary key and limits UpgradeType to the values 0 through 7 with a CHECK constraint. It links
 * IDPerson and IDSystem to dbo.persons and dbo.systems with NO ACTION rules, so a person or system
 * row that still has sessions cannot be deleted.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create Table CylinderFirmwareUpgradeSessions
    /// </summary>
    [DBUpdateInformation(1011, "Create Table CylinderFirmwareUpgradeSessions")]
    public class DBUpdate_1011 : DBUpdateBase
    {
        /// <summary>
        /// Takes no arguments and holds no state; all work happens in Execute.
        /// </summary>
        public DBUpdate_1011()
        {
        }

        /// <summary>
        /// Creates the session table. Its foreign keys require dbo.persons and dbo.systems to
        /// already exist.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // ID is a plain INT here, with no IDENTITY property.
            string SQL = "CREATE TABLE [dbo].[cylinderFirmwareUpgradeSessions] (ID INT NOT NULL, IDSystem INT NOT NULL, UpgradeType TINYINT NOT NULL, IDPerson INT NOT NULL, " +
            "StartTime DATETIME, FinishTime DATETIME, CreatedBy VARCHAR(128) NOT NULL, Comment VARCHAR (256), CONSTRAINT [PK_cylinderFirmwareUpgradeSessions] PRIMARY KEY CLUSTERED ([ID] ASC) WITH " +
            "(STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY], " +
            "CONSTRAINT [CH_cylinderFirmwareUpgradeSessions_UpgradeType] CHECK ([UpgradeType]=(0) OR [UpgradeType]=(1) OR [UpgradeType]=(2) OR [UpgradeType]=(3) OR [UpgradeType]=(4) OR [UpgradeType]=(5) OR [UpgradeType]=(6) OR [UpgradeType]=(7)), " +
            "CONSTRAINT [FK_cylinderFirmwareUpgradeSessions_persons] FOREIGN KEY ([IDPerson]) REFERENCES [dbo].[persons] ([ID]) ON UPDATE NO ACTION ON DELETE NO ACTION, " +
            "CONSTRAINT [FK_cylinderFirmwareUpgradeSessions_systems] FOREIGN KEY ([IDSystem]) REFERENCES [dbo].[systems] ([IDSystem]) ON UPDATE NO ACTION ON DELETE NO ACTION" +
            ") ON [PRIMARY]";

            // The statement has no existence check, so running it where the table already exists
            // makes SQL Server raise an error.
            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
