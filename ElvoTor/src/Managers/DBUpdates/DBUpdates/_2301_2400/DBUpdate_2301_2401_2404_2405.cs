/*
 * Migrations on the per-user settings held in ConfigUser and ConfigUserLosColumns. 2301, 2401 and
 * 2405 each add one bit column defaulting to 0, set it to 0 on every row and redefine
 * UpdateUserConfiguration with one more trailing parameter. Each redefinition repeats the full
 * parameter list of the one before it. The procedure from 2401 writes the column added by 2301,
 * and the one from 2405 writes both earlier columns, so each depends on the earlier updates having
 * run. 2404 only deletes rows.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2301_2400
{
    [DBUpdateInformation(2301, "Add check to show To Do List for C-Key")]
    public class DBUpdate_2301 : DBUpdateBase
    {
        public DBUpdate_2301() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            int updated = connection.CreateQuery(@"ALTER TABLE ConfigUser ADD ShowToDoListForCKey bit DEFAULT 0 NOT NULL").Execute();
            int updated2 = connection.CreateQuery(@"UPDATE ConfigUser SET ShowToDoListForCKey = 0").Execute();
            // The procedure has no WHERE clause, so each call overwrites these settings on every
            // ConfigUser row. The new parameter is appended at the end, so earlier parameters keep
            // their positions.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit, @ShowToDoListForCKey bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime, ShowToDoListForCKey = @ShowToDoListForCKey").Execute();
        }
    }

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
            // This version also writes ShowToDoListForCKey, so it fails unless the column from
            // 2301 exists.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit, @ShowToDoListForCKey bit, @BackupFromProgramClosed bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime, ShowToDoListForCKey = @ShowToDoListForCKey, BackupFromProgramClosed = @BackupFromProgramClosed").Execute();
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
            // Removes every saved column row with ListType 1, for all users alike; rows of other
            // list types are kept.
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
            // The pattern matches 2301 and 2401: add the column, set it on every existing row,
            // then redefine the procedure with it last.
            int updated = connection.CreateQuery(@"ALTER TABLE ConfigUser ADD ELSRunnerKeyEnabled bit DEFAULT 0 NOT NULL").Execute();
            int updated2 = connection.CreateQuery(@"UPDATE ConfigUser SET ELSRunnerKeyEnabled = 0").Execute();
            // This is the full parameter list after this update, and no parameter has a default,
            // so callers must pass all ten values.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit, @ShowToDoListForCKey bit, @BackupFromProgramClosed bit, @ELSRunnerKeyEnabled bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime, ShowToDoListForCKey = @ShowToDoListForCKey, BackupFromProgramClosed = @BackupFromProgramClosed, ELSRunnerKeyEnabled = @ELSRunnerKeyEnabled").Execute();
        }
    }
}
