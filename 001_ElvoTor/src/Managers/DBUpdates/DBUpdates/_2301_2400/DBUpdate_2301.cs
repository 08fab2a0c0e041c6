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

    [DBUpdateInformation(2402, "Create a new table to follow import, migration and restore events")]
    public class DBUpdate_2402 : DBUpdateBase
    {
        public DBUpdate_2402() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // The table holds only a timestamp per import, migration or restore event. The ID is
            // an identity starting at 1.
            int updated = connection.CreateQuery(@"CREATE TABLE EventsFileManagement(ID INTEGER IDENTITY(1, 1) PRIMARY KEY, Timestamp DATETIME2)").Execute();
            // The index is dropped and then recreated, so it ends up defined on Events(Timestamp)
            // whether or not an index with that name existed before.
            int updated2 = connection.CreateQuery(@"IF EXISTS (SELECT NAME FROM sys.indexes WHERE name = N'IDX_Events_Timestamp') DROP INDEX IDX_Events_Timestamp ON Events;IF NOT EXISTS (SELECT NAME FROM sys.indexes WHERE name = N'IDX_Events_Timestamp') CREATE NONCLUSTERED INDEX IDX_Events_Timestamp ON Events (Timestamp);").Execute();
        }
    }

    [DBUpdateInformation(2403, "Create stored procedures to update table EventsFileManagement")]
    public class DBUpdate_2403 : DBUpdateBase
    {
        public DBUpdate_2403() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // Timestamps are returned as seconds since 1970-01-01, for example 1970-01-02 00:00:00
            // gives 86400.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE GetEventsFileManagement AS SELECT DATEDIFF(SECOND, '1970-01-01 00:00:00', ID) AS ID, DATEDIFF(SECOND, '1970-01-01 00:00:00', Timestamp) AS Timestamp FROM EventsFileManagement ORDER BY Timestamp;").Execute();
            // Returns the new identity as INT, so the caller can read the ID of the row it
            // inserted.
            int updated2 = connection.CreateQuery(@"CREATE PROCEDURE InsertEventsFileManagement(@Timestamp datetime2) AS INSERT INTO EventsFileManagement (Timestamp) VALUES(@Timestamp); SELECT CAST(SCOPE_IDENTITY() AS INT);").Execute();
            int updated3 = connection.CreateQuery(@"CREATE PROCEDURE UpdateEventsFileManagement(@ID int, @Timestamp datetime2) AS UPDATE EventsFileManagement SET Timestamp = @Timestamp WHERE ID = @ID").Execute();
            int updated4 = connection.CreateQuery(@"CREATE PROCEDURE DeleteEventsFileManagement(@ID int) AS DELETE FROM EventsFileManagement WHERE ID = @ID").Execute();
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
