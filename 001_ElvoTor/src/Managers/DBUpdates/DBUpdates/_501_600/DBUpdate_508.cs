namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the C-Key task table of the current project in the cKeyTasks schema (step 498), with the
    /// columns that the procedures of steps 501 to 505 read and write and the index of step 526 names.
    /// No number between 498 and 501 is free, so it comes after the procedures, which name it before
    /// it exists.
    /// </summary>
    [DBUpdateInformation(508, "Create the table [cKeyTasks].[CurrentProject]")]
    public class DBUpdate_508 : DBUpdateBase
    {
        private const string TABLE_CURRENT_PROJECT = @"CREATE TABLE [cKeyTasks].[CurrentProject] ([fnSystemID] INT NULL, [fnUserID] INT NULL, [fcUserName] NVARCHAR(25) NULL, [fcUserLastName] NVARCHAR(50) NULL, [fnKeyID] INT NULL, [fcKeyName] NVARCHAR(20) NULL, [fnJobID] INT NULL, [fndTimestamp] DATETIME NULL, [fnCKeyTaskType] INT NULL, [fnStatus] INT NULL, [fnJobOrderID] INT NULL, [fnQuantityCylinders] INT NULL, [fnExported] SMALLINT NULL)";

        public DBUpdate_508()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(TABLE_CURRENT_PROJECT).Execute();
        }
    }
}
