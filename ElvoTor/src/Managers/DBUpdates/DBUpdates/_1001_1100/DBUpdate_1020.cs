using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Creates the procedure that reads the C-Keys of a system with the columns their field indexer reads,
    /// after update 1007 adds the last of them and before update 1136 reads the C-Keys through it.
    /// </summary>
    [DBUpdateInformation(1020, "Create the stored procedure [cKeys].[GetCKeysBySystem]")]
    public class DBUpdate_1020 : DBUpdateBase
    {
        public DBUpdate_1020()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The C-Key hand-out and hand-in columns of updates 207 and 253 hold the IDs as numbers.
            connection.CreateQuery("ALTER TABLE [cKeys].[CKeys] ALTER COLUMN [IDHandOut] INT NULL").Execute();
            connection.CreateQuery("ALTER TABLE [cKeys].[CKeys] ALTER COLUMN [IDHandIn] INT NULL").Execute();

            foreach (string procedure in Procedures)
            {
                connection.CreateQuery(procedure).Execute();
            }
        }

        private static readonly string[] Procedures =
        {
            @"CREATE PROCEDURE [cKeys].[GetCKeysBySystem]
    @id_system INT
AS
    SELECT [IDSystem], [ID], [Name], [Marking], [IDUser], [IDHandOut], [IDHandIn],
        [Type], [Status], [CLIQGroup], [CLIQUID], [ProgrammedMode], [Notes], [StatusChangedNotes], [IDExternal], [GroupSIDWrong],
        [TotalMemorySize], [UpgradeCylinderFirmwaresMode], [ListSizes], [ASICVersion],
        [FirmwareVersionMajor], [FirmwareVersionMinor], [FirmwareVersionStamp]
    FROM [cKeys].[CKeys]
    WHERE [IDSystem] = @id_system;"
        };
    }
}
