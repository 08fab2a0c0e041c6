namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the CLIQ cylinder group schema and table, and the file management event table in the
    /// events schema (step 637), with the columns their field indexers read and their transceivers write.
    /// </summary>
    [DBUpdateInformation(2410, "Create the tables of CLIQ cylinder groups and file management events")]
    public class DBUpdate_2410 : DBUpdateBase
    {
        private const string TABLE_CLIQ_CYLINDER_GROUPS = @"CREATE TABLE [cliqCylinderGroups].[CLIQCylinderGroups] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [IDExternal] VARCHAR(36) NULL, [Name] NVARCHAR(50) NULL, [DeviceType] TINYINT NOT NULL DEFAULT (0), [FuturePlanned] BIT NOT NULL DEFAULT (0), [GR] INT NOT NULL DEFAULT (0), [AccessesIndex] INT NOT NULL DEFAULT (0), CONSTRAINT [PK_CLIQCylinderGroups] PRIMARY KEY ([IDSystem], [ID]))";

        private const string TABLE_FILE_MANAGEMENT_EVENTS = @"CREATE TABLE [events].[EventsFileManagement] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [MKS] NVARCHAR(50) NULL, [EventType] NVARCHAR(50) NULL, [FileName] NVARCHAR(260) NULL, [DateTime] DATETIME NOT NULL, CONSTRAINT [PK_EventsFileManagement] PRIMARY KEY ([IDEvent]))";

        public DBUpdate_2410()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "cliqCylinderGroups");
            connection.CreateQuery(TABLE_CLIQ_CYLINDER_GROUPS).Execute();
            connection.CreateQuery(TABLE_FILE_MANAGEMENT_EVENTS).Execute();
        }
    }
}
