namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds to the cylinders table the columns that steps 658, 659 and 1056 and the cylinder procedures
    /// write; step 657 widens ArticleNumber and step 728 IDExternal.
    /// </summary>
    [DBUpdateInformation(618, "Add the cylinder columns of the program to [cylinders].[Cylinders]")]
    public class DBUpdate_618 : DBUpdateBase
    {
        private const string ALT_CYLINDERS = @"ALTER TABLE [cylinders].[Cylinders] ADD [SecondName] NVARCHAR(50) NULL, [Status] TINYINT NOT NULL DEFAULT (0), [Color] NVARCHAR(25) NULL, [LengthA] NVARCHAR(MAX) NULL, [LengthB] NVARCHAR(MAX) NULL, [IDCylinderGroup] INT NOT NULL DEFAULT (0), [Position] INT NOT NULL DEFAULT (0), [Notes] NVARCHAR(MAX) NULL, [CreationMode] TINYINT NOT NULL DEFAULT (0), [CLIQFCode] TINYINT NOT NULL DEFAULT (0), [CLIQGroupA] INT NOT NULL DEFAULT (0), [CLIQGroupB] INT NOT NULL DEFAULT (0), [CLIQUIDA] INT NOT NULL DEFAULT (0), [CLIQUIDB] INT NOT NULL DEFAULT (0), [ProgrammedModeA] TINYINT NOT NULL DEFAULT (0), [ProgrammedModeB] TINYINT NOT NULL DEFAULT (0), [FirmwareVersionAMajor] INT NOT NULL DEFAULT (0), [FirmwareVersionAMinor] INT NOT NULL DEFAULT (0), [FirmwareVersionAStamp] INT NOT NULL DEFAULT (0), [FirmwareVersionBMajor] INT NOT NULL DEFAULT (0), [FirmwareVersionBMinor] INT NOT NULL DEFAULT (0), [FirmwareVersionBStamp] INT NOT NULL DEFAULT (0), [StatusChangedNotes] NVARCHAR(MAX) NULL, [ListSizesA] VARBINARY(MAX) NULL, [ListSizesB] VARBINARY(MAX) NULL, [LastAuditTrailSavingDateTime] DATETIME NULL, [ArticleNumber] NVARCHAR(25) NULL, [GroupSIDWrong] BIT NOT NULL DEFAULT (0), [COptionsA] VARBINARY(MAX) NULL, [COptionsB] VARBINARY(MAX) NULL, [IDCLIQCylinderGroupSideA] INT NOT NULL DEFAULT (0), [IDCLIQCylinderGroupSideB] INT NOT NULL DEFAULT (0), [CylQuantity] INT NOT NULL DEFAULT (0), [LockType] NVARCHAR(50) NULL";

        public DBUpdate_618()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(ALT_CYLINDERS).Execute();
        }
    }
}
