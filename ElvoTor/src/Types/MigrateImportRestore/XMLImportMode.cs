/*
 * Modes of an XML import, from first import to replacement.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum XMLImportMode
    {
        None = 0,
        FirstImport = 1,
        Extension = 2,
        Migration = 3,
        Replacement = 4
    }
}
