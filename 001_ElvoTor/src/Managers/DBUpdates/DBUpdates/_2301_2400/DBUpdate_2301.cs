using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2301_2400
{
    /// <summary>
    /// Adds the C-Key to-do list flag to the configuration.
    /// </summary>
    [DBUpdateInformation(2301, "Add check to show To Do List for C-Key")]
    public class DBUpdate_2301 : DBUpdateBase
    {
        public DBUpdate_2301() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // NOT NULL with DEFAULT 0 fills the configuration row when the column is added.
            int updated = connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] ADD [DisplayToDoList] BIT NOT NULL DEFAULT(0)").Execute();
        }
    }

    /// <summary>
    /// Adds the backup-on-close flag and path to the configuration.
    /// </summary>
    [DBUpdateInformation(2401, "Add check to create a backup on program close")]
    public class DBUpdate_2401 : DBUpdateBase
    {
        public DBUpdate_2401() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            int updated = connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] ADD [CreateBackupsOnClose] BIT NOT NULL DEFAULT(0), [CloseBackupPath] NVARCHAR(MAX) NULL").Execute();
        }
    }

    [DBUpdateInformation(2404, "Delete key audit trail column to refresh the list of available columns")]
    public class DBUpdate_2404 : DBUpdateBase
    {
        public DBUpdate_2404() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // Removing the stored column layouts of the key audit trail list (26) makes the program
            // rebuild that list's columns from its current set.
            int updated = connection.CreateQuery(@"DELETE FROM [columns].[Columns] WHERE [Collection] = 26").Execute();
        }
    }

    [DBUpdateInformation(2405, "Add check to enable the use of a runner key")]
    public class DBUpdate_2405 : DBUpdateBase
    {
        public DBUpdate_2405() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // Runner key support starts disabled.
            int updated = connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] ADD [EnableRunnerKeyChecked] BIT NOT NULL DEFAULT(0)").Execute();
        }
    }
}
