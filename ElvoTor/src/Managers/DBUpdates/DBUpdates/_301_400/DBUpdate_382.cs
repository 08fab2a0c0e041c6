namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the schema jobs with the tables [jobs].[jobs] (with the columns that steps 462 to 486
    /// change) and [jobs].[CurrentProject] (that steps 527 to 553 change).
    /// </summary>
    [DBUpdateInformation(382, "Create the schema jobs and its tables jobs and CurrentProject")]
    public class DBUpdate_382 : DBUpdateBase
    {
        private const string TABLE_JOBS = @"CREATE TABLE [jobs].[jobs] ([IDSystem] INT NOT NULL, [IDCylinder] INT NOT NULL, [IDElectronicKey] INT NOT NULL, [IDMechanicalKey] INT NOT NULL DEFAULT(0), [LocalSolution] TINYINT NOT NULL DEFAULT(0), [Type] INT NOT NULL DEFAULT(0), [Status] INT NOT NULL DEFAULT(0), [TaskDetails] VARCHAR(MAX) NULL, [Timestamp] DATETIME NULL,[CKeyCode1] CHAR(20) NULL,[CKeyCode2] CHAR(20) NULL,[CKeyCode3] CHAR(20) NULL,[CKeyCode4] CHAR(20) NULL,[CKeyCode5] CHAR(20) NULL,[EKeyCode1] CHAR(20) NULL,[EKeyCode2] CHAR(20) NULL,[EKeyCode3] CHAR(20) NULL,[MechKeyCode1] CHAR(20) NULL,[MechKeyCode2] CHAR(20) NULL)";

        private const string TABLE_CURRENT_PROJECT = @"CREATE TABLE [jobs].[CurrentProject] ([fnJobID] INT NOT NULL, [fnType] SMALLINT NULL, [fcName] NVARCHAR(60) NULL, [fnSystemID] INT NULL, [fcParameters] NVARCHAR(MAX) NULL, [fcResult] NVARCHAR(MAX) NULL, [fnValue1] INT NULL, [fnValue2] INT NULL, [fnValue3] INT NULL, [fnValue4] INT NULL, [ffValue1] FLOAT NULL, [ffValue2] FLOAT NULL, [ffValue3] FLOAT NULL, [ffValue4] FLOAT NULL)";

        public DBUpdate_382()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "jobs");
            connection.CreateQuery(TABLE_JOBS).Execute();
            connection.CreateQuery(TABLE_CURRENT_PROJECT).Execute();
        }
    }
}
