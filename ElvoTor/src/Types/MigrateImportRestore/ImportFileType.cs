/*
 * Import file formats, ELS or XML; None is 0.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum ImportFileType
    {
        None = 0,
        ELS = 1,
        XML = 2
    }
}
