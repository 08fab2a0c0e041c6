namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the schemas and tables of the CLIQ cylinder groups, the status change, access change, import/creation and file management events, and the schedule templates,
    /// with the columns their field indexers read and their transceivers write.
    /// </summary>
    [DBUpdateInformation(2410, "Create the tables of CLIQ cylinder groups, events and schedule templates")]
    public class DBUpdate_2410 : DBUpdateBase
    {
        private const string SCHEMA_CLIQ_CYLINDER_GROUPS = @"CREATE SCHEMA [cliqCylinderGroups]";

        private const string TABLE_CLIQ_CYLINDER_GROUPS = @"CREATE TABLE [cliqCylinderGroups].[CLIQCylinderGroups] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [IDExternal] VARCHAR(36) NULL, [Name] NVARCHAR(50) NULL, [DeviceType] TINYINT NOT NULL DEFAULT (0), [FuturePlanned] BIT NOT NULL DEFAULT (0), [GR] INT NOT NULL DEFAULT (0), [AccessesIndex] INT NOT NULL DEFAULT (0), CONSTRAINT [PK_CLIQCylinderGroups] PRIMARY KEY ([IDSystem], [ID]))";

        private const string SCHEMA_EVENTS = @"CREATE SCHEMA [events]";

        private const string TABLE_STATUS_CHANGE_EVENTS = @"CREATE TABLE [events].[StatusChangeEvents] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [ElementType] TINYINT NOT NULL, [IDElement] INT NOT NULL, [StatusChangeDateTime] DATETIME NOT NULL, [IDCKey] INT NOT NULL DEFAULT (0), [ElementStatus] TINYINT NOT NULL DEFAULT (0), [IDKeyHolder] INT NOT NULL DEFAULT (0), [Comments] NVARCHAR(MAX) NULL, CONSTRAINT [PK_StatusChangeEvents] PRIMARY KEY ([IDEvent]))";

        private const string TABLE_ACCESS_CHANGE_EVENTS = @"CREATE TABLE [events].[AccessChangeEvents] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [ElementType] TINYINT NOT NULL, [IDElement] INT NOT NULL, [AccessChangeDateTime] DATETIME NOT NULL, [IDCKey] INT NOT NULL DEFAULT (0), [ElementChangedType] TINYINT NOT NULL DEFAULT (0), [IDElementChanged] INT NOT NULL DEFAULT (0), [ChangedSide] TINYINT NOT NULL DEFAULT (0), [ChangeType] TINYINT NOT NULL DEFAULT (0), CONSTRAINT [PK_AccessChangeEvents] PRIMARY KEY ([IDEvent]))";

        private const string TABLE_IMPORT_CREATION_EVENTS = @"CREATE TABLE [events].[ImportCreationEvents] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [ElementType] TINYINT NOT NULL, [IDElement] INT NOT NULL, [ImportCreationDateTime] DATETIME NOT NULL, [IDCKey] INT NOT NULL DEFAULT (0), [ElementStatus] TINYINT NOT NULL DEFAULT (0), CONSTRAINT [PK_ImportCreationEvents] PRIMARY KEY ([IDEvent]))";

        private const string TABLE_FILE_MANAGEMENT_EVENTS = @"CREATE TABLE [events].[FileManagementEvents] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [MKS] NVARCHAR(50) NULL, [EventType] NVARCHAR(50) NULL, [FileName] NVARCHAR(260) NULL, [DateTime] DATETIME NOT NULL, CONSTRAINT [PK_FileManagementEvents] PRIMARY KEY ([IDEvent]))";

        private const string SCHEMA_SCHEDULE_TEMPLATES = @"CREATE SCHEMA [scheduleTemplates]";

        private const string TABLE_SCHEDULE_TEMPLATES = @"CREATE TABLE [scheduleTemplates].[ScheduleTemplates] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [Name] NVARCHAR(50) NULL, [Notes] NVARCHAR(MAX) NULL, [ScheduleMode] TINYINT NOT NULL DEFAULT (0), [ScheduleData] VARBINARY(MAX) NULL, CONSTRAINT [PK_ScheduleTemplates] PRIMARY KEY ([IDSystem], [ID]))";

        public DBUpdate_2410()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SCHEMA_CLIQ_CYLINDER_GROUPS).Execute();
            connection.CreateQuery(TABLE_CLIQ_CYLINDER_GROUPS).Execute();
            connection.CreateQuery(SCHEMA_EVENTS).Execute();
            connection.CreateQuery(TABLE_STATUS_CHANGE_EVENTS).Execute();
            connection.CreateQuery(TABLE_ACCESS_CHANGE_EVENTS).Execute();
            connection.CreateQuery(TABLE_IMPORT_CREATION_EVENTS).Execute();
            connection.CreateQuery(TABLE_FILE_MANAGEMENT_EVENTS).Execute();
            connection.CreateQuery(SCHEMA_SCHEDULE_TEMPLATES).Execute();
            connection.CreateQuery(TABLE_SCHEDULE_TEMPLATES).Execute();
        }
    }
}
