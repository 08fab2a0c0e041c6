/*
 * Declares backup and restore for two kinds, full database and system. Each kind has a matching
 * restore that returns a MigrateImportRestoreResult.
 */
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Actions.Interfaces
{
    public interface IBackupActions
    {
        void DoFullDatabaseBackup(bool automatic = false, string backupPath = "");
        void DoSystemBackup(bool automatic = false, string backupPath = "");
        MigrateImportRestoreResult RestoreFullBackup(string filenameToImport);
        /// <summary>
        /// Only the system restore takes flags for ending the application and for requiring the
        /// system to exist, plus a BackupImportMode.
        /// </summary>
        MigrateImportRestoreResult RestoreSystemBackup(string filenameToImport, bool terminateApplicationWhenDone, bool systemMustExist, BackupImportMode mode);
    }
}
