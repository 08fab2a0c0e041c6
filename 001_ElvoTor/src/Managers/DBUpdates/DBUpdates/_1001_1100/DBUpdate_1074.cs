namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the cylinder group table, and the procedures that give the cylinders and the cylinder
    /// groups of a system, which steps 1136 and 1139 and the program read.
    /// </summary>
    [DBUpdateInformation(1074, "Create the table CylinderGroups and the stored procedures that read cylinders and cylinder groups by system")]
    public class DBUpdate_1074 : DBUpdateBase
    {
        private const string SCHEMA_CYLINDER_GROUPS = @"CREATE SCHEMA [cylinderGroups]";

        private const string TABLE_CYLINDER_GROUPS = @"CREATE TABLE [cylinderGroups].[CylinderGroups] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [IDExternal] VARCHAR(36) NULL, [Name] NVARCHAR(50) NULL, [CylinderQty] INT NOT NULL DEFAULT (0), [Position] INT NOT NULL DEFAULT (0), [Notes] NVARCHAR(MAX) NULL, [AccessesIndex] INT NOT NULL DEFAULT (0), CONSTRAINT [PK_CylinderGroups] PRIMARY KEY ([IDSystem], [ID]))";

        private const string SP_GET_CYLINDER_GROUPS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_CylinderGroups_BySystem]
    @IDSystem INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [Position], [Notes], [CylinderQty], [AccessesIndex]
    FROM [cylinderGroups].[CylinderGroups] WHERE [IDSystem] = @IDSystem ORDER BY [Position];";

        private const string SP_GET_CYLINDERS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[getCylindersBySystem]
    @ID_SISTEMA INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [SecondName], [Marking], [AltMarking], [Status], [Type], [Color], [LengthA], [LengthB], [IDCylinderGroup], [Position], [AccessesIndex], [Notes], [CreationMode], CAST([ASICVersion] AS TINYINT) AS [ASICVersion], [CLIQFCode], [CLIQGroupA], [CLIQGroupB], [CLIQUIDA], [CLIQUIDB], [ProgrammedModeA], [ProgrammedModeB], [FirmwareVersionAMajor], [FirmwareVersionAMinor], [FirmwareVersionAStamp], [FirmwareVersionBMajor], [FirmwareVersionBMinor], [FirmwareVersionBStamp], CAST([JobElementStatus] AS TINYINT) AS [JobElementStatus], [StatusChangedNotes], [ListSizesA], [ListSizesB], [LastAuditTrailSavingDateTime], [ArticleNumber], [GroupSIDWrong], [COptionsA], [COptionsB], [IDCLIQCylinderGroupSideA], [IDCLIQCylinderGroupSideB], [CylQuantity], [LockType]
    FROM [cylinders].[Cylinders] WHERE [IDSystem] = @ID_SISTEMA ORDER BY [Position];";

        public DBUpdate_1074()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SCHEMA_CYLINDER_GROUPS).Execute();
            connection.CreateQuery(TABLE_CYLINDER_GROUPS).Execute();
            connection.CreateQuery(SP_GET_CYLINDER_GROUPS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_GET_CYLINDERS_BY_SYSTEM).Execute();
        }
    }
}
