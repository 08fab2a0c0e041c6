using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    /// <summary>
    /// The list sizes columns that base update 394 gives [cylinders].[CurrentProject] for the
    /// procedure of update 507 go again, so that update 532 adds them. It also creates the C-Key task
    /// table of the current project in the cKeyTasks schema (step 498), with the columns that the
    /// procedures of steps 501 to 505 read and write and the index of step 526 names; no number between
    /// 498 and 501 is free, so it comes after those procedures, which name it before it exists.
    /// </summary>
    [DBUpdateInformation(508, "Drop the list sizes fields of the Cylinders table until update 532 adds them, and create the table [cKeyTasks].[CurrentProject]")]
    public class DBUpdate_508 : DBUpdateBase
    {
        private const string TABLE_CKEY_TASKS_CURRENT_PROJECT = @"CREATE TABLE [cKeyTasks].[CurrentProject] ([fnSystemID] INT NULL, [fnUserID] INT NULL, [fcUserName] NVARCHAR(25) NULL, [fcUserLastName] NVARCHAR(50) NULL, [fnKeyID] INT NULL, [fcKeyName] NVARCHAR(20) NULL, [fnJobID] INT NULL, [fndTimestamp] DATETIME NULL, [fnCKeyTaskType] INT NULL, [fnStatus] INT NULL, [fnJobOrderID] INT NULL, [fnQuantityCylinders] INT NULL, [fnExported] SMALLINT NULL)";

        public DBUpdate_508()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.DropColumnInTable(connection, "cylinders", "CurrentProject", "farListSizesA");
            this.DropColumnInTable(connection, "cylinders", "CurrentProject", "farListSizesB");
            connection.CreateQuery(TABLE_CKEY_TASKS_CURRENT_PROJECT).Execute();
        }
    }
}
