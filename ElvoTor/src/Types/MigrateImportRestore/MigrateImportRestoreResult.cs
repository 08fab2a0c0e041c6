/*
 * Records the outcome of a migrate, import or restore operation. All values are read-only after
 * construction, and Issues is false unless given.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public class MigrateImportRestoreResult
    {
        public MigrateImportRestoreResult(MigrateImportRestoreOperation operation, bool completedOK, bool issues = false)
        {
            Operation = operation;
            CompletedOK = completedOK;
            Issues = issues;
        }

        public MigrateImportRestoreOperation Operation { get; private set; }
        public bool CompletedOK { get; private set; }
        public bool Issues { get; private set; }
    }
}
