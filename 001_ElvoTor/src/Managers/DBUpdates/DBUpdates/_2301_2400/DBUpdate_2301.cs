using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2301_2400
{
    /// <summary>
    /// Adds the C-Key to-do list flag and extends UpdateUserConfiguration to write it.
    /// </summary>
    [DBUpdateInformation(2301, "Add check to show To Do List for C-Key")]
    public class DBUpdate_2301 : DBUpdateBase
    {
        public DBUpdate_2301() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // NOT NULL with DEFAULT 0 fills existing rows when the column is added.
            int updated = connection.CreateQuery(@"ALTER TABLE ConfigUser ADD ShowToDoListForCKey bit DEFAULT 0 NOT NULL").Execute();
            // Sets every existing row to 0 explicitly, so all users start with the option off.
            int updated2 = connection.CreateQuery(@"UPDATE ConfigUser SET ShowToDoListForCKey = 0").Execute();
            // This rewrites the whole procedure signature. Callers must now pass all eight
            // parameters, and later steps that alter this procedure must keep this column.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit, @ShowToDoListForCKey bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime, ShowToDoListForCKey = @ShowToDoListForCKey").Execute();
        }
    }

    /// <summary>
    /// Adds the backup-on-close flag. It also extends the signature from 2301, which must already
    /// be applied.
    /// </summary>
    [DBUpdateInformation(2401, "Add check to create a backup on program close")]
    public class DBUpdate_2401 : DBUpdateBase
    {
        public DBUpdate_2401() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            int updated = connection.CreateQuery(@"ALTER TABLE ConfigUser ADD BackupFromProgramClosed bit DEFAULT 0 NOT NULL").Execute();
            int updated2 = connection.CreateQuery(@"UPDATE ConfigUser SET BackupFromProgramClosed = 0").Execute();
            // Keeps every column from the earlier signature and appends @BackupFromProgramClosed
            // at the end.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit, @ShowToDoListForCKey bit, @BackupFromProgramClosed bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime, ShowToDoListForCKey = @ShowToDoListForCKey, BackupFromProgramClosed = @BackupFromProgramClosed").Execute();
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
            // Removing the stored column layout for list type 1 makes the program rebuild that
            // list's columns from its current set.
            int updated = connection.CreateQuery(@"DELETE FROM ConfigUserLosColumns WHERE ListType = 1").Execute();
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
            // Runner key support starts disabled for every existing user.
            int updated = connection.CreateQuery(@"ALTER TABLE ConfigUser ADD ELSRunnerKeyEnabled bit DEFAULT 0 NOT NULL").Execute();
            int updated2 = connection.CreateQuery(@"UPDATE ConfigUser SET ELSRunnerKeyEnabled = 0").Execute();
            // Extends the signature from 2401. It must run after 2301 and 2401 so all the listed
            // columns exist.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit, @ShowToDoListForCKey bit, @BackupFromProgramClosed bit, @ELSRunnerKeyEnabled bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime, ShowToDoListForCKey = @ShowToDoListForCKey, BackupFromProgramClosed = @BackupFromProgramClosed, ELSRunnerKeyEnabled = @ELSRunnerKeyEnabled").Execute();
        }
    }
}
