namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedure that gives the cylinders of a system, which step 1136 and the program read,
    /// over the columns of step 618.
    /// </summary>
    [DBUpdateInformation(1074, "Create the stored procedure [cylinders].[GetCylindersBySystem]")]
    public class DBUpdate_1074 : DBUpdateBase
    {
        private const string SP_GET_CYLINDERS_BY_SYSTEM = @"CREATE PROCEDURE [cylinders].[GetCylindersBySystem]
    @ID_SISTEMA INT
AS
    SELECT [IDSystem], [ID], [IDExternal], [Name], [SecondName], [Marking], [AltMarking], [Status], [Type], [Color], [LengthA], [LengthB], [IDCylinderGroup], [Position], [AccessesIndex], [Notes], [CreationMode], CAST([ASICVersion] AS TINYINT) AS [ASICVersion], [CLIQFCode], [CLIQGroupA], [CLIQGroupB], [CLIQUIDA], [CLIQUIDB], [ProgrammedModeA], [ProgrammedModeB], [FirmwareVersionAMajor], [FirmwareVersionAMinor], [FirmwareVersionAStamp], [FirmwareVersionBMajor], [FirmwareVersionBMinor], [FirmwareVersionBStamp], CAST([JobElementStatus] AS TINYINT) AS [JobElementStatus], [StatusChangedNotes], [ListSizesA], [ListSizesB], [LastAuditTrailSavingDateTime], [ArticleNumber], [GroupSIDWrong], [COptionsA], [COptionsB], [IDCLIQCylinderGroupSideA], [IDCLIQCylinderGroupSideB], [CylQuantity], [LockType]
    FROM [cylinders].[Cylinders] WHERE [IDSystem] = @ID_SISTEMA ORDER BY [Position];";

        public DBUpdate_1074()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_CYLINDERS_BY_SYSTEM).Execute();
        }
    }
}
