/*
 * Backup import modes: first, system list and settings, with None as the default zero.
 */
namespace ElvoTor.FileFormats.Backup.Types
{
    public enum BackupImportMode
    {
        None,
        First,
        SystemList,
        Settings
    }
}
