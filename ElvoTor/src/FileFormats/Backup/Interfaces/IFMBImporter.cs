/*
 * Imports a backup file with a ProtectedString password, optionally in migration mode, and checks
 * whether a file is a full backup.
 */
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.Interfaces
{
    public interface IFMBImporter
    {
        MBImportResult Import(string filePath, ProtectedString password, bool migrating=false);
        bool IsFullBackupFile(string filePath);
    }
}
