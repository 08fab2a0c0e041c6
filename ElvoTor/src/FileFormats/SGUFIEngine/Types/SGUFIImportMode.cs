/*
 * Import modes: first import, extension, migration and replacement, with None as the default zero.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFIImportMode
    {
        None,
        FirstImport,
        Extension,
        Migration,
        Replacement
    }
}
