namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds to the key line, mechanical key, key group and electronic key tables of updates 93, 103,
    /// 112 and 119 the columns the program's procedures read and write, and defaults for Idk and
    /// CylinderType, which those procedures do not fill.
    /// </summary>
    [DBUpdateInformation(140, "Add the program's fields to the tables KeyLines, MechanicalKeys, KeyGroups and ElectronicKeys")]
    public class DBUpdate_140 : DBUpdateBase
    {
        public DBUpdate_140()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("ALTER TABLE [keyLines].[KeyLines] ADD" +
                " CONSTRAINT [DF_KeyLines_Idk] DEFAULT 0 FOR [Idk], CONSTRAINT [DF_KeyLines_CylinderType] DEFAULT 0 FOR [CylinderType]" +
                ",IDSystem INT default 0 not null" +
                ",ID INT default 0 not null" +
                ",IDExternal INT null" +
                ",Name NVARCHAR (50) default '' not null" +
                ",Notes NVARCHAR (MAX) null" +
                ",CreationMode TINYINT default 0 not null" +
                ",MechanicalKeyQty INT default 0 not null" +
                ",KeyGroupQty INT default 0 not null" +
                ",LinePosition INT default 0 not null").Execute();

            connection.CreateQuery("ALTER TABLE [mechanicalKeys].[MechanicalKeys] ADD" +
                " CONSTRAINT [DF_MechanicalKeys_Idk] DEFAULT 0 FOR [Idk], CONSTRAINT [DF_MechanicalKeys_CylinderType] DEFAULT 0 FOR [CylinderType]" +
                ",IDSystem INT default 0 not null" +
                ",ID INT default 0 not null" +
                ",IDExternal INT null" +
                ",IDKeyLine INT default 0 not null" +
                ",Name NVARCHAR (50) default '' not null" +
                ",Notes NVARCHAR (MAX) null" +
                ",CreationMode TINYINT default 0 not null" +
                ",Status TINYINT default 0 not null" +
                ",IDKeyHolder INT default 0 not null" +
                ",IDHandOut INT default 0 not null" +
                ",IDHandIn INT default 0 not null").Execute();

            connection.CreateQuery("ALTER TABLE [keyGroups].[KeyGroups] ADD" +
                " CONSTRAINT [DF_KeyGroups_Idk] DEFAULT 0 FOR [Idk], CONSTRAINT [DF_KeyGroups_CylinderType] DEFAULT 0 FOR [CylinderType]" +
                ",IDSystem INT default 0 not null" +
                ",ID INT default 0 not null" +
                ",IDExternal INT null" +
                ",IDKeyLine INT default 0 not null" +
                ",Name NVARCHAR (50) default '' not null" +
                ",Notes NVARCHAR (MAX) null" +
                ",ElectronicKeyQty INT default 0 not null" +
                ",CLIQGroup INT default 0 not null" +
                ",GroupSIDWrong BIT default 0 not null" +
                ",GroupPosition INT default 0 not null").Execute();

            connection.CreateQuery("ALTER TABLE [electronicKeys].[ElectronicKeys] ADD" +
                " CONSTRAINT [DF_ElectronicKeys_Idk] DEFAULT 0 FOR [Idk], CONSTRAINT [DF_ElectronicKeys_CylinderType] DEFAULT 0 FOR [CylinderType]" +
                ",IDSystem INT default 0 not null" +
                ",ID INT default 0 not null" +
                ",IDExternal INT null" +
                ",IDKeyLine INT default 0 not null" +
                ",IDKeyGroup INT default 0 not null" +
                ",Name NVARCHAR (50) default '' not null" +
                ",Notes NVARCHAR (MAX) null" +
                ",DeviceType TINYINT default 0 not null" +
                ",Status TINYINT default 0 not null" +
                ",IDKeyHolder INT default 0 not null" +
                ",IDHandOut INT default 0 not null" +
                ",IDHandIn INT default 0 not null" +
                ",ASICVersion TINYINT default 0 not null" +
                ",CLIQFCode TINYINT default 0 not null" +
                ",CLIQGroup INT default 0 not null" +
                ",CLIQUID INT default 0 not null" +
                ",ProgrammedMode TINYINT default 0 not null" +
                ",FirmwareVersionMajor INT default 0 not null" +
                ",FirmwareVersionMinor INT default 0 not null" +
                ",FirmwareVersionStamp INT default 0 not null" +
                ",ScheduleMode TINYINT default 0 not null" +
                ",ScheduleData VARBINARY (MAX) null" +
                ",ValidityMode TINYINT default 0 not null" +
                ",ValidityFrom DATETIME null" +
                ",ValidityTo DATETIME null" +
                ",DSTSummer DATETIME null" +
                ",DSTWinter DATETIME null" +
                ",LastAuditTrailSavingDateTime DATETIME null" +
                ",Revalidable BIT default 0 not null" +
                ",EndRevalidation DATETIME null").Execute();
        }
    }
}
