/*
 * Backup modes used in migration; None is 0, the default.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum MigrateBackupMode
    {
        None = 0,
        Initial = 1,
        New = 2,
        System = 3
    }
}
