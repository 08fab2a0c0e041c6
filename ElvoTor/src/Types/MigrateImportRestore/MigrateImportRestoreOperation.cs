/*
 * Migrate, import, restore and related operations, numbered 1 to 7 after None.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum MigrateImportRestoreOperation
    {
        None = 0,
        Migrate = 1,
        Import = 2,
        Restore = 3,
        RestoreFull = 4,
        Update = 5,
        Cancel = 6,
        NewSystem = 7
    }
}
