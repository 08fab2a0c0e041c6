namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the cylinder project tables that steps 506 and 532 change and steps 507, 533 and 534 read,
    /// without the columns those steps add, but for the list sizes columns that the procedure of 507
    /// writes (SQL Server creates no procedure naming a missing column), which step 508 drops for 532.
    /// </summary>
    [DBUpdateInformation(394, "Create the tables [cylinders].[CurrentProject] and [cylinderstemp].[CurrentProject]")]
    public class DBUpdate_394 : DBUpdateBase
    {
        private const string TABLE_CYLINDERS_CURRENT_PROJECT = @"CREATE TABLE [cylinders].[CurrentProject] ([fnCylinderID] INT NOT NULL, [fnMasterID] INT NULL, [fnSystemID] INT NULL, [fcType] NVARCHAR(1) NULL, [fnUserID] INT NULL, [fnLockType] SMALLINT NULL, [fnLockMode] SMALLINT NULL, [fdDecodingDate] DATETIME NULL, [fnISLifeStatus] SMALLINT NULL, [fnNotes] NVARCHAR(100) NULL, [fnPinLength] TINYINT NULL, [fnKeyPinNumber] TINYINT NULL, [fnStatus] TINYINT NULL, [fnTimestamp] DATETIME NULL, [fnDataDownload] SMALLINT NULL, [fnDataUpload] SMALLINT NULL, [fnDataNewKey] SMALLINT NULL, [fnDataRemove] SMALLINT NULL, [fnReferingToCylinderID] INT NULL, [farBlockedCylinders] VARBINARY(1024) NULL, [farOffsets] VARBINARY(1024) NULL, [farTableAssembly] VARBINARY(1024) NULL, [farMecaShaftsBlocked] VARBINARY(32) NULL, [farMecaWafersNotBlocked] VARBINARY(32) NULL, [fcCylinderRepresentation] VARCHAR(50) NULL, [fnDefaultKeyTypeID] INT NULL, [fnLegalKeyTaskID] INT NULL, [foLegalDelegationArguments] VARCHAR(255) NULL, [fbEntryDisabled] BIT NULL, [farListSizesA] VARBINARY(1024) NULL, [farListSizesB] VARBINARY(1024) NULL)";

        private const string TABLE_CYLINDERS_TEMP_CURRENT_PROJECT = @"CREATE TABLE [cylinderstemp].[CurrentProject] ([fnCylinderTempID] INT NOT NULL, [fnCylinderID] INT NULL, [fnMasterID] INT NULL, [fnISAvailableID] INT NULL, [fnLastTimestamp] DATETIME NULL, [fnSystemID] INT NULL, [fcType] NVARCHAR(1) NULL, [fnUserID] INT NULL, [fnLockType] SMALLINT NULL, [fnLockMode] SMALLINT NULL, [fdDecodingDate] DATETIME NULL, [fnISLifeStatus] SMALLINT NULL, [fnNotes] NVARCHAR(100) NULL, [fnPinLength] TINYINT NULL, [fnKeyPinNumber] TINYINT NULL, [fnStatus] TINYINT NULL, [fnTimestamp] DATETIME NULL, [fnDataDownload] SMALLINT NULL, [fnDataUpload] SMALLINT NULL, [fnDataNewKey] SMALLINT NULL, [fnDataRemove] SMALLINT NULL, [fnReferingToCylinderID] INT NULL, [farBlockedCylinders] VARBINARY(1024) NULL, [farOffsets] VARBINARY(1024) NULL, [farTableAssembly] VARBINARY(1024) NULL, [farMecaShaftsBlocked] VARBINARY(32) NULL, [farMecaWafersNotBlocked] VARBINARY(32) NULL, [fcCylinderRepresentation] VARCHAR(50) NULL, [fnDefaultKeyTypeID] INT NULL, [fnLegalKeyTaskID] INT NULL, [foLegalDelegationArguments] VARCHAR(255) NULL)";

        public DBUpdate_394()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(TABLE_CYLINDERS_CURRENT_PROJECT).Execute();
            this.CreateSchema(connection, "cylinderstemp");
            connection.CreateQuery(TABLE_CYLINDERS_TEMP_CURRENT_PROJECT).Execute();
        }
    }
}
